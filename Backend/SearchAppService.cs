/*
 * Wraps the incoming search parameters and their pagination in a paged query and runs it through a
 * newly built SearchV2Service, limited to the lexical engine. Also merges the registered file
 * system sources with NTFS volumes that no registered source directory covers, giving each such
 * volume a default source entry. Collaborators come from the constructor, and calls share no
 * changing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using VeltaZa.Backend.Search.Contracts;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Searching;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa;

#nullable disable
// api/app/search, also where the root's list describes it as ExternalSearchAppService.
[Priravio.AspNetCore.Mvc.Conventions.RemoteService(Name = "search")]
internal class SearchAppService : ApplicationServiceBase
{
  private readonly VolumeService volumeProvider;
  private IFileSystemSourceRegistry indexSettingProvider;
  private readonly IServiceProvider serviceProvider;

  public SearchAppService(
    IServiceProvider serviceProvider,
    VolumeService volumeProvider,
    IFileSystemSourceRegistry indexSettingProvider)
    : base(serviceProvider)
  {
    this.serviceProvider = serviceProvider;
    this.volumeProvider = volumeProvider;
    this.indexSettingProvider = indexSettingProvider;
  }

  public async Task<IPagedResult<FileSearchResultEntry>> SearchAsync(FileSearchParams dto)
  {
    // A new SearchV2Service is built on each call from the stored service provider. WaitAll set to
    // true and a single Lexical entry restrict the query to the lexical engine.
    return await new SearchV2Service(this.serviceProvider).SearchV2Async(new PagedQuery(dto, dto.Pagination)
	{
	  WaitAll = true,
	  SearchEngineSources = new SearchEngineSource[1]
	  {
		SearchEngineSource.Lexical
	  }
	});
  }

  public IEnumerable<FileSystemSource> GetAllSearchableDirectoryList()
  {
    VolumeInfo[] volumes = this.volumeProvider.GetNtfsVolumes();
    FileSystemSource[] indexSettings = this.indexSettingProvider.GetSources();
    // A volume is kept only when IsInDirectory(source directory, volume name) is false for every
    // registered source, so with no registered sources every NTFS volume is kept. Where and Select
    // are lazy and run only when the caller enumerates.
    IEnumerable<FileSystemSource> unindexedVolumes = volumes.Where(volume => indexSettings.All(smartIndexSetting => !DirectoryPathHelper.IsInDirectory(smartIndexSetting.Directory, volume.Name))).Select(volume => new FileSystemSource()
    {
      Directory = volume.Name,
      IndexType = FileSemanticIndexHeat.Index,
      IndexingOptions = new IndexingContext()
      {
        AnalyzeLevel = default
      },
      ContentResolveOptions = new ContentResolveOptions(),
      Status = FileSystemSourceStatus.None,
      Volume = volume
    });
    // Registered sources come first, followed by the synthesized volume entries.
    return Enumerable.Concat<FileSystemSource>(indexSettings, unindexedVolumes);
  }
}
