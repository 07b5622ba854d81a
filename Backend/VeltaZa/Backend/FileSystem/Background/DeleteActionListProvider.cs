/*
 * Contributes delete-related entries to the action list built for a file system entry. Initialize
 * subscribes ScanForContent to ActionListContext notifications from the cache container, and
 * Dispose drops that subscription after base disposal. For each context, ScanForContent adds any
 * predefined actions found under the file's type key and extension key, then appends a task that
 * runs DeleteData with the task's progress. FindDocuments and DeleteFile forward to the file index
 * service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.Backend;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Core.Caching;
using VeltaZa.Core.File.FileSystem;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.FileSystem.Background;

/// <summary>
/// Provides actions for deleting the data of a file system entry.
/// </summary>
internal partial class DeleteActionListProvider : ActionListProvider, IInitializable, IDisposable
{
    private readonly IRepository<Tenant> _tenantRepository;
    /// <summary>
    /// Stays null until Initialize runs.
    /// </summary>
    private IDisposable _subscription;
    private IBackgroundCluster _backgroundCluster;
    protected readonly ISearchIndexContext _context;
    protected readonly IFileSystemContext _fileSystemContext;
    private IFileSystemController _fileSystemController;
    private IFileIndexService _fileIndexService;

    public DeleteActionListProvider(IFileSystemContext fileSystemContext, ILogger<DeleteActionListProvider> logger, IBackgroundClusterManager<FileSystemTask> backgroundClusterManager, IRepository<Tenant> tenantRepository, IMultiTenantCacheContainer cacheContainer, IFileSystemApiAppService fileSystemApiAppService, ClusterSettingService clusterSettingService, ISearchIndexContext context, IBackgroundCluster backgroundCluster, IFileSystemController fileSystemController, IFileIndexService fileIndexService) : base(logger, backgroundClusterManager, cacheContainer, fileSystemApiAppService, clusterSettingService)
    {
        _fileSystemContext = fileSystemContext;
        _context = context;
        _tenantRepository = tenantRepository;
        _backgroundCluster = backgroundCluster;
        _fileSystemController = fileSystemController;
        _fileIndexService = fileIndexService;
    }

    /// <summary>
    /// Passes every argument by readonly reference, unchanged, to the index service.
    /// </summary>
    private Task<IList<IndexedDocument>> FindDocuments(in FileSystemData file, in string path, in FileIndexOptions options, in int limit)
    {
        return _fileIndexService.FindDocuments(in file, in path, in options, in limit);
    }

    public Task Initialize(InitializationContext context)
    {
        // The handle is kept so Dispose can end the subscription; contexts are only scanned after
        // Initialize.
        _subscription = CacheContainer.Subscribe<ActionListContext>(ScanForContent);
        return Task.CompletedTask;
    }

    private void AddDefinedAction(string key, ActionListContext context)
    {
        // A key with no matching definition is skipped silently, so the file just gets fewer
        // predefined actions.
        if (ActionDefinitions.TryGetValue(key, out var definition))
        {
            context.Definitions.Add(definition);
        }
    }

    private async Task<int> DeleteFile(FileSystemData file, DeleteFileOptions options)
    {
        // The second argument is passed as null; the returned count comes straight from the index
        // service.
        return await _fileIndexService.Delete(file, null, options);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The null-conditional covers disposal before Initialize ever ran.
        _subscription?.Dispose();
    }

    private void ScanForContent(ActionListContext context)
    {
        var file = context.File;
        // The type-key definition is added before the extension-key one, so that is their order in
        // Definitions.
        AddDefinedAction(ActionKeys.GetTypeKey(file), context);
        AddDefinedAction(ActionKeys.GetExtensionKey(file), context);
        // The delete task is added whether or not any definition matched. Its label is looked up
        // under "DeleteData." plus the file id, with a fallback text and the directory as
        // arguments. The lambda captures file, so DeleteData runs only when the task itself
        // executes.
        context.Actions.Add(new ActionListTask<int>(Resources.GetString("DeleteData." + file.Id, "删除数据库", file.Directory), task => DeleteData(file, task.Progress)));
    }
}
