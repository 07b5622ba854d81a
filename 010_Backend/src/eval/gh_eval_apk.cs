using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using VeltaZa.Backend.Search.Contracts;
using Priravio.Collections.Pagination;

#nullable disable
// api/app/search, also where the root's list describes it as ExternalSearchAppService.
[Priravio.AspNetCore.Mvc.Conventions.RemoteService(Name = "search")]
internal class SearchAppService : gh_eval_blg
{
  private readonly gh_eval_a1j volumeProvider;
  private gh_eval_a1c indexSettingProvider;
  private readonly IServiceProvider serviceProvider;

  public SearchAppService(
    IServiceProvider serviceProvider,
    gh_eval_a1j volumeProvider,
    gh_eval_a1c indexSettingProvider)
    : base(serviceProvider)
  {
    this.serviceProvider = serviceProvider;
    this.volumeProvider = volumeProvider;
    this.indexSettingProvider = indexSettingProvider;
  }

  public async Task<gh_eval_ab8<gh_eval_aup>> SearchAsync(gh_eval_aq5 dto)
  {
    return await new gh_eval_apq(this.serviceProvider).SearchV2Async(new gh_eval_a1z(dto, dto.Pagination)
	{
	  WaitAll = true,
	  SearchEngineSources = new gh_eval_it[1]
	  {
		gh_eval_it.Lexical
	  }
	});
  }

  public IEnumerable<gh_eval_axl> GetAllSearchableDirectoryList()
  {
    gh_eval_oi[] volumes = this.volumeProvider.a();
    gh_eval_axl[] indexSettings = this.indexSettingProvider.eval_h();
    IEnumerable<gh_eval_axl> unindexedVolumes = volumes.Where(volume => indexSettings.All(smartIndexSetting => !gh_eval_ac1.eval_e(smartIndexSetting.Directory, volume.Name))).Select(volume => new gh_eval_axl()
    {
      Directory = volume.Name,
      IndexType = gh_eval_a0k.Index,
      IndexingOptions = new gh_eval_jb()
      {
        AnalyzeLevel = default
      },
      ContentResolveOptions = new gh_eval_hm(),
      Status = gh_eval_a0w.None,
      Volume = volume
    });
    return Enumerable.Concat<gh_eval_axl>(indexSettings, unindexedVolumes);
  }
}
