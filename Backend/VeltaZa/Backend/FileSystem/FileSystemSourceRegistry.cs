using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using NHibernate;
using NHibernate.Linq;
using Priravio.Ddd.AppService;
using Priravio.Redux;
using VeltaZa.Backend.AI.FaceRecognition;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The source store (the written half of FileSystemSourceRegistry that loads and finds the sources; the setup queue is its half in
/// Setup/): the sources of tz_FileSystemSource in <see cref="FileSystemSourceState"/>: the task "FileSystemSourceLoad"
/// loads them when the program starts (AllSources: every row; Sources: those not being removed), and the store finds them
/// by id or folder (through the sources' state service, <see cref="FileSystemSourceStateService"/>, which reads the store's state).
/// </summary>
internal partial class FileSystemSourceRegistry : AsyncStoreAccessor<FileSystemSourceState>, IFileSystemSourceRegistry, IEntrySource, IStateLoader<FileSystemSourceState>
{
    private readonly ISessionFactory _sessionFactory;
    private readonly ILogger<FileSystemSourceRegistry> _logger;
    private readonly IStateService<FileSystemTopologyState> _volumes;
    private readonly ILogger<FileSystemSourceStateLoader> _loaderLogger;
    private readonly FileSystemSourceStateService _sources;
    private readonly SemaphoreSlim _loading = new SemaphoreSlim(1, 1);

    /// <param name="runner">The task runner of the setup queue; without it (a store read by a test) nothing is queued.</param>
    /// <param name="volumes">The volumes the loader gives the sources (none: each source's volume is offline).</param>
    public FileSystemSourceRegistry(IDispatcher dispatcher, ISessionFactory sessionFactory, FileSystemSourceIndexer indexer, FileSystemEntryStore entries,
        TaskRunner runner, ILogger<FileSystemSourceRegistry> logger, SemanticIndexingProcessor semantic = null, FaceIndexingProcessor faces = null,
        IStateService<FileSystemTopologyState> volumes = null, ILogger<FileSystemSourceStateLoader> loaderLogger = null)
        : base(new AsyncStore<FileSystemSourceState>(), dispatcher)
    {
        _sessionFactory = sessionFactory;
        _logger = logger;
        _volumes = volumes ?? new StateService<FileSystemTopologyState>(new FileSystemTopologyState(), null);
        _loaderLogger = loaderLogger ?? NullLogger<FileSystemSourceStateLoader>.Instance;
        _sources = new FileSystemSourceStateService(this);
        _indexer = indexer;
        _entries = entries;
        _runner = runner;
        _semantic = semantic;
        _faces = faces;
        if (runner != null)
        {
            AfterChange += OnSourcesChanged;
        }
    }

    /// <summary>The store of the sources, to which their add and remove outcomes are dispatched (the hub notifications FileSystemSourceHubEffects).</summary>
    public IStore<FileSystemSourceState> Store => Root;

    public async IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext context, BackgroundTaskOwner options)
    {
        yield return new DelegateTaskOperation<Unit>("FileSystemSourceLoad", TaskName.FromShortName("加载源文件夹"), async _ =>
        {
            await LoadAsync();
            return default;
        });
        yield return SetupTask();
    }

    /// <summary>Reads the sources from tz_FileSystemSource into the state (<see cref="FileSystemSourceStateLoader"/>).</summary>
    public async Task<FileSystemSourceState> LoadAsync()
    {
        // one load at a time: a load that read the table before a status change does not put its rows over a later load's
        await _loading.WaitAsync();
        try
        {
            FileSystemSourceState state;
            using (var session = _sessionFactory.OpenSession())
            {
                state = await new FileSystemSourceStateLoader(session, _volumes, _loaderLogger).LoadStateAsync();
            }

            return await Update(_ => state);
        }
        finally
        {
            _loading.Release();
        }
    }

    /// <summary>The store's state, as the sources' state service reads it.</summary>
    public Task<FileSystemSourceState> LoadStateAsync() => Task.FromResult(GetState());

    // each lookup reads the store's state now (LazyReload)
    public FileSystemSource[] GetSources()
    {
        _sources.Reload();
        return _sources.GetDirectories();
    }

    public FileSystemSource FindSourceByDirectory(string directory, bool includeRemoving)
    {
        _sources.Reload();
        return _sources.GetDirectoryByPath(directory, includeRemoving);
    }

    public FileSystemSource FindSourceById(string id)
    {
        _sources.Reload();
        return _sources.GetDirectoryById(id);
    }

    /// <summary>
    /// The source of an id for the change scan manager. The start lists its task sources (the manager resumes the scans of the
    /// last stop there) before the task FileSystemSourceLoad has loaded the sources: a source not loaded yet is read from tz_FileSystemSource.
    /// </summary>
    public FileSystemSource GetSourceOrNull(string id)
    {
        var source = FindSourceById(id);
        if (source != null)
        {
            return source;
        }

        using var session = _sessionFactory.OpenSession();
        source = session.Get<FileSystemSource>(id);
        return source == null || IsRemoving(source) ? null : source;
    }

    private static bool IsRemoving(FileSystemSource source)
    {
        return source.Status == FileSystemSourceStatus.Removing || source.Status == FileSystemSourceStatus.Removed;
    }
}
