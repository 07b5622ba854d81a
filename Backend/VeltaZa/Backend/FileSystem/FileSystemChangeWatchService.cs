using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Manager;
using VeltaZa.FileSystem.FileChange;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Watches the sources' folders from the program's start: its background task "FileSystemChangeWatch" starts one
/// <see cref="SourceFolderWatcher"/> per source of the registry (those loaded by "FileSystemSourceLoad" and those added later)
/// and stops the watcher of a source that is removed. The watchers hand their changes to the change queue
/// (<see cref="FileSystemChangeWatchQueue"/>).
/// </summary>
internal sealed class FileSystemChangeWatchService : IEntrySource, IDisposable
{
    public const string WatchTaskId = "FileSystemChangeWatch";

    public static readonly TimeSpan SourceCheckInterval = TimeSpan.FromSeconds(10);

    private readonly IFileSystemSourceRegistry _sources;
    private readonly FileSystemChangeIgnoreRules _ignoreRules;
    private readonly FileSystemChangeWatchQueue _changeQueue;
    private readonly IBackendActivity _activity;
    private readonly SubscriptionFeatureGate _suspension;
    private readonly FileSystemChangeTable _changeIds;
    private readonly PathSourceResolver _sourceResolver;
    private readonly Func<IEnumerable<IFileSystemChangeListener>> _listeners;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<FileSystemChangeWatchService> _logger;
    private readonly Dictionary<string, Watch> _watches = new();

    public FileSystemChangeWatchService(
        IFileSystemSourceRegistry sources,
        FileSystemChangeIgnoreRules ignoreRules,
        FileSystemChangeWatchQueue changeQueue,
        IBackendActivity activity,
        SubscriptionFeatureGate suspension,
        FileSystemChangeTable changeIds,
        PathSourceResolver sourceResolver,
        Func<IEnumerable<IFileSystemChangeListener>> listeners,
        ILoggerFactory loggerFactory)
    {
        _sources = sources;
        _ignoreRules = ignoreRules;
        _changeQueue = changeQueue;
        _activity = activity;
        _suspension = suspension;
        _changeIds = changeIds;
        _sourceResolver = sourceResolver;
        _listeners = listeners;
        _loggerFactory = loggerFactory;
        _logger = loggerFactory.CreateLogger<FileSystemChangeWatchService>();
    }

    public async IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext context, BackgroundTaskOwner options)
    {
        yield return new DelegateTaskOperation<Unit>(WatchTaskId, TaskName.FromShortName("监视源文件夹的变更"), async taskContext =>
        {
            await RunAsync(taskContext.GetOwner());
            return default;
        });
        await Task.CompletedTask;
    }

    /// <summary>Watches the sources until <paramref name="lifetime"/> is cancelled.</summary>
    public async Task RunAsync(BackgroundTaskOwner lifetime)
    {
        var cancellation = lifetime.GetCancellationToken();
        while (!cancellation.IsCancellationRequested)
        {
            UpdateWatchers(lifetime);
            try
            {
                await Task.Delay(SourceCheckInterval, cancellation);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }

        StopAll();
    }

    /// <summary>Starts a watcher for each source not watched yet and stops those of sources no longer there.</summary>
    public void UpdateWatchers(BackgroundTaskOwner lifetime)
    {
        var sources = _sources.GetSources().Where(x => !string.IsNullOrEmpty(x.Directory)).ToArray();
        lock (_watches)
        {
            foreach (var removed in _watches.Keys.Where(id => sources.All(x => x.Id != id)).ToArray())
            {
                _logger.LogInformation("ChangeWatchStop {Directory}", _watches[removed].Directory);
                _watches[removed].Watcher.Dispose();
                _watches.Remove(removed);
            }

            foreach (var source in sources)
            {
                if (_watches.ContainsKey(source.Id))
                {
                    continue;
                }

                var watcher = new SourceFolderWatcher(_ignoreRules, _loggerFactory.CreateLogger<SourceFolderWatcher>(), _listeners(), _activity,
                    _changeQueue, _suspension, _changeIds, _sourceResolver);
                try
                {
                    watcher.Start(source.Directory, source, lifetime);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "ChangeWatchStartFail {Directory}: {Message}", source.Directory, ex.Message);
                    watcher.Dispose();
                    continue;
                }

                _watches[source.Id] = new Watch(source.Directory, watcher);
            }
        }
    }

    private void StopAll()
    {
        lock (_watches)
        {
            foreach (var watch in _watches.Values)
            {
                watch.Watcher.Dispose();
            }

            _watches.Clear();
        }
    }

    public void Dispose() => StopAll();

    private sealed record Watch(string Directory, SourceFolderWatcher Watcher);
}
