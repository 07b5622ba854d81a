/*
 * Keeps a per-file index in step with file-system change events. HandleChangeAsync picks an action
 * from the change type and the source and target watch directories. DefaultHandleAsync opens the
 * file, may re-run content analysis, and adds or updates the file's entry in the file index store.
 * Deletions, and renames with no target watch directory, drop the entry from the index store and,
 * when one is configured, from the search index. QueryEvent builds an HQL query for normal-status
 * file records under a watch directory and can resume after a known Id.
 */
using System.Linq.Expressions;
using Collections.Pooled;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Transform;
using Priravio.Collections;
using Priravio.Configurations;
using Priravio.Contracts;
using Priravio.Data.NHibernate;
using Priravio.Data.ValueStorage;
using Priravio.Ddd.AppService;
using Priravio.Domains;
using Priravio.IO.Extensions;
using Priravio.Linq;
using Priravio.Modularity.Abstraction;
using Priravio.Modularity.Extensions;
using VeltaZa.BackgroundJobs;
using VeltaZa.FileSearch;
using VeltaZa.FileSearch.Provider;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FileSystem.Ddd.Domains;
using VeltaZa.FileSystem.Ddd.Repositories;
using VeltaZa.FileSystem.Jobs;
using VeltaZa.Search.Contracts;

namespace VeltaZa.FileSystem;

[Obsolete]
class FileSystemChangeIndexHandler : BackgroundJobHandle
{
    private readonly IAppModuleManager _moduleManager;
    private readonly IDirectoryApplication _directoryApplication;
    private readonly IFileApplication _fileApplication;
    private readonly IFileSystemCenter _fileSystemCenter;
    private IFileRepository _fileRepository;
    private readonly IFileIndexStore _fileIndexStore;
    private readonly IFileSystemIndexEventSource? _indexEventSource;
    /// <summary>
    /// Optional: every use below is guarded by a null check, so the handler still works without a
    /// search index.
    /// </summary>
    private readonly ISearchIndex<IFileEntry>? _searchIndex;
    private readonly IChangeIndexHandler[] _changeIndexHandlers;
    private IFileSystemOperationFactory _operationFactory;
    [NonSerialized] private string _lastWatch = null!;

    public FileSystemChangeIndexHandler(
        IAppModuleManager moduleManager,
        IDirectoryApplication directoryApplication,
        IFileApplication fileApplication,
        IFileSystemCenter fileSystemCenter,
        IFileRepository fileRepository,
        IFileIndexStore fileIndexStore,
        IFileSystemOperationFactory operationFactory,
        IFileSystemIndexEventSource? indexEventSource = null,
        ISearchIndex<IFileEntry>? searchIndex = null,
        IChangeIndexHandler[]? changeIndexHandlers = null)
    {
        _moduleManager = moduleManager;
        _directoryApplication = directoryApplication;
        _fileApplication = fileApplication;
        _fileSystemCenter = fileSystemCenter;
        _fileRepository = fileRepository;
        _fileIndexStore = fileIndexStore;
        _operationFactory = operationFactory;
        _indexEventSource = indexEventSource;
        _searchIndex = searchIndex;
        // Defaults to an empty array so the field is never null.
        _changeIndexHandlers = changeIndexHandlers ?? [];
    }

    /// <summary>
    /// Matches records whose old or new path starts with the watch directory, so renamed files are
    /// found by either path, and returns them in Id order. With an id, only later records come
    /// back: id 42 gives Id &gt; 42. That extra leading parameter shifts the two path parameters
    /// and the status parameter to positions 1 to 3.
    /// </summary>
    private IQuery QueryEvent(ISession session, WatchDirectory watchDirectory, ulong? id)
    {
        const string like = "(Path like ? or NewPath like ?) and FileId is not null and Status = ? ";
        var hql = $"from {typeof(FileSysObject).FullName} where  ";
        var directory = LikePattern.StartWith(watchDirectory.Directory);
        const string order = "order by Id";
        if (!id.HasValue)
        {
            return session.CreateQuery($"{hql} {like} {order}")
                .SetParameter(0, directory)
                .SetParameter(1, directory)
                .SetParameter(2, FileStatus.Normal);
        }

        return session.CreateQuery($"{hql} {nameof(FileSysObject.Id)} > ? and {like} {order}")
            .SetParameter(0, id.Value)
            .SetParameter(1, directory)
            .SetParameter(2, directory)
            .SetParameter(3, FileStatus.Normal);
    }

    /// <summary>
    /// Returns the bool from the store's Update or Add call.
    /// </summary>
    private async ValueTask<bool> DefaultHandleAsync(FileSysObject fileSysObj,
        IndexScope scope, FileIndexContext context,
        IFileSystemOperation fileSystemOperation, IContentAnalyzer? contentAnalyzer)
    {
        using var handle = await _fileRepository.OpenAsync<IFileEntry>(fileSysObj, context).ConfigureAwait(false);

        // Content analysis runs only when the metadata carries content, an analyzer is supplied
        // and the options ask for at least the Content level. The object's earlier analysis is
        // cleared first, then analysis runs again.
        if (handle.GetMetadata().GetContent() != null
            && contentAnalyzer != null
            && context.Options.AnalyzeLevel >= AnalyzeLevel.Content)
        {
            await contentAnalyzer.ClearAsync(fileSysObj);
            await contentAnalyzer.AnalyzeAsync(handle.GetMetadata(), fileSysObj,
                _directoryApplication.GetDirectory(fileSysObj.Path, false));
        }

        // The Find result picks Update for an object already in the store and Add for a new one.
        var entry = _fileIndexStore.Find(fileSysObj.Id);
        if (entry.HasValue)
        {
            return _fileIndexStore.Update(fileSysObj.Id, handle, scope, fileSystemOperation);
        }

        return _fileIndexStore.Add(handle, scope, fileSystemOperation);
    }

    /// <summary>
    /// Returns the outcome of the action chosen for the change type, and throws for a type not
    /// handled below.
    /// </summary>
    public async ValueTask<bool> HandleChangeAsync(GloomyChangeEvent gloomyChangeEvent, FileSysObject fileSysObj,
        bool isRename, WatchDirectoryPair watchDirectories, IContentAnalyzer? contentAnalyzer)
    {
        switch (gloomyChangeEvent.ChangeType)
        {
            case WatchChangeType.Created:
            case WatchChangeType.Changed:
                var operation = _operationFactory.Create(watchDirectories.Source);
                return await DefaultHandleAsync(fileSysObj,
                    IndexScopes.Of(watchDirectories.Source),
                    FileIndexContexts.Create(watchDirectories.Source, fileSysObj),
                    operation,
                    contentAnalyzer);

            case WatchChangeType.Deleted:
                // The search index entry is removed whether or not the store held an entry. The
                // return value reflects only the store.
                var removed = _fileIndexStore.Remove(fileSysObj.Id);
                if (_searchIndex != null)
                {
                    await _searchIndex.RemoveAsync(fileSysObj.Id);
                }

                return removed;

            case WatchChangeType.Renamed:
                var source = watchDirectories.Source;
                var target = watchDirectories.Target;
                // With no target watch directory, the file is dropped from both indexes and true
                // is returned whatever the store's removal reported.
                if (target == null)
                {
                    _fileIndexStore.Remove(fileSysObj.Id);
                    if (_searchIndex != null)
                    {
                        await _searchIndex.RemoveAsync(fileSysObj.Id);
                    }

                    return true;
                }

                // The search entry is removed before the file is reindexed under its new location.
                if (_searchIndex != null)
                {
                    await _searchIndex.RemoveAsync(fileSysObj.Id);
                }

                // A rename from no watch directory, or into a different one, is indexed under the
                // target's scope, context and operation. A rename within the same watch directory
                // falls through to the source.
                if (source == null || target.Id != source.Id)
                {
                    var targetOperation = _operationFactory.Create(target);
                    return await DefaultHandleAsync(fileSysObj,
                        IndexScopes.Of(target),
                        FileIndexContexts.Create(target, fileSysObj),
                        targetOperation,
                        contentAnalyzer);
                }

                var sourceOperation = _operationFactory.Create(watchDirectories.Source);
                return await DefaultHandleAsync(fileSysObj,
                    IndexScopes.Of(watchDirectories.Source),
                    FileIndexContexts.Create(watchDirectories.Source, fileSysObj),
                    sourceOperation,
                    contentAnalyzer);

            default:
                // Reached for any change type not listed above.
                throw new ArgumentOutOfRangeException();
        }
    }
}
