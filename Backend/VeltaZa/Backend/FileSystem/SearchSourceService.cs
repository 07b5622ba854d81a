using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.ErrorHandling;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The search sources over the rows of tz_FileSystemSource: adds a folder as a source (after the features' checks of its
/// options, ISourceOperateChecker), lists and gets the sources, marks a
/// source removing; after each change the source registry reloads, so the rest of the file system sees it.
/// </summary>
internal class SearchSourceService : ISearchSourceService
{
    private readonly ISessionFactory _sessionFactory;
    private readonly FileSystemSourceRegistry _registry;
    private readonly IVolumeService _volumes;
    private readonly ILogger<SearchSourceService> _logger;
    private readonly IEnumerable<ISourceOperateChecker> _checkers;
    private readonly Services.IFileSystemIgnoreRepository _ignores;
    private readonly IObjectMapper _objectMapper;

    public SearchSourceService(ISessionFactory sessionFactory, FileSystemSourceRegistry registry, IVolumeService volumes, ILogger<SearchSourceService> logger,
        IEnumerable<ISourceOperateChecker> checkers = null, Services.IFileSystemIgnoreRepository ignores = null, IObjectMapper objectMapper = null)
    {
        _ignores = ignores;
        _objectMapper = objectMapper;
        _checkers = checkers ?? Array.Empty<ISourceOperateChecker>();
        _sessionFactory = sessionFactory;
        _registry = registry;
        _volumes = volumes;
        _logger = logger;
    }

    public Task<IList<SearchSourceDto>> GetAllAsync()
    {
        IList<SearchSourceDto> list = _registry.GetSources().Select(ToDto).ToList();
        return Task.FromResult(list);
    }

    public Task<SearchSourceDto?> GetAsync(GetSearchSourceInput input)
    {
        var source = string.IsNullOrEmpty(input?.Id) ? null : _registry.FindSourceById(input.Id);
        return Task.FromResult(source == null ? null : ToDto(source));
    }

    public async Task<bool> AddAsync(AddSearchSourceInput input)
    {
        if (string.IsNullOrWhiteSpace(input?.Path))
        {
            throw new UserFriendlyException("文件夹路径不能为空");
        }

        var directory = Path.GetFullPath(input.Path);
        if (!Directory.Exists(directory))
        {
            throw new UserFriendlyException(string.Format("文件夹 '{0}' 不存在", directory));
        }

        var existing = _registry.FindSourceByDirectory(directory, true);
        if (existing != null)
        {
            throw new UserFriendlyException(IsRemoving(existing)
                ? string.Format("文件夹 '{0}' 正在移除", existing.Directory)
                : string.Format("文件夹 '{0}' 已存在", existing.Directory));
        }

        var volume = _volumes.FindVolume(directory);
        var id = Guid.NewGuid();
        var source = new FileSystemSource
        {
            Id = id.ToString("N"),
            VolumeId = volume?.Id ?? string.Empty,
            VolumeType = (volume?.VolumeType),
            Directory = directory,
            ContentResolveOptions = input.ContentResolveOptions,
            Status = FileSystemSourceStatus.None,
            StatusText = string.Empty,
            IndexVersion = 5 // the setup builds the index anew, of the latest version (FileSystemRootSetupState.LatestIndexVersion)
        };
        source.SetCreationTime(DateTime.UtcNow);
        foreach (var checker in _checkers)
        {
            await checker.CheckAdd(new SourceOperateCheckContext { Source = Setup.SourceResolveProviders.ToDescriptor(source) });
        }

        if (_ignores != null)
        {
            // the source's filters as its ignore rules (tz_FileSystemIgnore, SourceId = the source), in the filter store before its setup
            var changes = new Services.FileSystemIgnoreChanges();
            foreach (var rule in Domain.FilterService.ConvertToFolderIgnore(new Domain.ModelHasher(id), input.CustomFilters, input.CustomFileFilter, input.Limits, _objectMapper))
            {
                rule.Id = Guid.NewGuid().ToString("N");
                changes.Add(rule);
            }

            await _ignores.AddImmediateAsync(changes);
        }

        using (var session = _sessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            await session.SaveAsync(source);
            await transaction.CommitAsync();
        }

        _logger.LogInformation("Added source {SourceId}: {Directory}", source.Id, directory);
        await _registry.LoadAsync();
        await _registry.Dispatch(new AddFileSystemSourceAction(source));
        return true;
    }

    public Task<bool> AddAsync(AddSearchSourceInput input, Stream stream)
    {
        throw new UserFriendlyException("不支持通过文件流添加搜索库，请使用文件夹路径添加");
    }

    public async Task<bool> RemoveAsync(RemoveSearchSourceInput input)
    {
        var source = string.IsNullOrEmpty(input?.Id) ? null : _registry.FindSourceById(input.Id);
        if (source == null)
        {
            throw new UserFriendlyException(string.Format("搜索库 '{0}' 不存在", input?.Id));
        }

        using (var session = _sessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            var row = await session.GetAsync<FileSystemSource>(source.Id);
            if (row == null)
            {
                return false;
            }

            row.Status = FileSystemSourceStatus.Removing;
            row.StatusText = "正在移除";
            row.ModifiedAtUtc = DateTime.UtcNow;
            await session.UpdateAsync(row);
            await transaction.CommitAsync();
        }

        _logger.LogInformation("Marked source {SourceId} removing: {Directory}", source.Id, source.Directory);
        await _registry.LoadAsync();
        return true;
    }

    private static bool IsRemoving(FileSystemSource source)
    {
        return source.Status == FileSystemSourceStatus.Removing || source.Status == FileSystemSourceStatus.Removed;
    }

    private static SearchSourceDto ToDto(FileSystemSource source)
    {
        return new SearchSourceDto { Id = source.Id, Path = source.Directory };
    }
}
