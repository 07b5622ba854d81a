using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.Backend.AI.FaceRecognition;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The sources' setup queue (the written half of FileSystemSourceRegistry; the source store is its half in Source/): a source that is
/// new (None) or whose setup was cut short (Setup, Upgrade) gets its folder
/// indexed; a source marked Removing has its documents deleted from the index and its row kept as Removed (the quarantine's
/// search sources). It follows the store
/// (the sources loaded at start by "FileSystemSourceLoad", and every add or remove after), runs each job as a
/// background task, one at a time, and keeps the source's status in tz_FileSystemSource (Setup → Completed or SetupFail;
/// Removing → Removed or RemoveFail).
/// </summary>
internal partial class FileSystemSourceRegistry : AsyncStoreAccessor<FileSystemSourceState>, ISourceSetupQueue, gh_eval_aam, IEntrySource, IDisposable
{
    private readonly FileSystemSourceIndexer _indexer;
    private readonly FileSystemEntryStore _entries;
    private readonly SemanticIndexingProcessor _semantic;
    private readonly FaceIndexingProcessor _faces;
    private readonly TaskRunner _runner;
    private readonly ConcurrentDictionary<string, Task<int>> _queued = new ConcurrentDictionary<string, Task<int>>();
    private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);
    private int _sequence;

    /// <summary>The start task of the queue (after the store's "FileSystemSourceLoad"): queues the sources left pending.</summary>
    private ITaskOperation SetupTask()
    {
        return new DelegateTaskOperation<Unit>("FileSystemSourceSetup", TaskName.FromShortName("建立源文件夹索引"), _ =>
        {
            QueuePending(GetState());
            return Task.FromResult<Unit>(default);
        });
    }

    public Task RetrySetupAsync(FileSystemSource source, IServiceScopeContext context)
    {
        if (source.Status == FileSystemSourceStatus.Removing || source.Status == FileSystemSourceStatus.Removed)
        {
            throw new InvalidOperationException("源文件夹正在删除或已删除，不能重试索引");
        }

        Setup(source);
        return Task.CompletedTask;
    }

    public async Task RemoveSourceAsync(FileSystemSource source, IServiceScopeContext context)
    {
        if (source.Status == FileSystemSourceStatus.Removing)
        {
            throw new InvalidOperationException("源文件夹已在删除中，如遇卡住，尝试重启引擎");
        }

        if (source.Status == FileSystemSourceStatus.Removed)
        {
            throw new InvalidOperationException("源文件夹已删除");
        }

        // the registry's reload with the source Removing queues the removal
        await SetStatusAsync(source.Id, FileSystemSourceStatus.Removing, "正在移除");
    }

    /// <summary>Queues the index setup of the source; the task ends with the number of files indexed.</summary>
    public Task<int> Setup(FileSystemSource source)
    {
        return Queue("Setup", source, "建立索引", SetupAsync);
    }

    /// <summary>Queues the removal of the source from the index; its row in tz_FileSystemSource is left Removed.</summary>
    public Task<int> Remove(FileSystemSource source)
    {
        return Queue("Remove", source, "删除索引", RemoveAsync);
    }

    private void OnSourcesChanged(object sender, StateChange<FileSystemSourceState> change)
    {
        QueuePending(GetState());
    }

    private void QueuePending(FileSystemSourceState state)
    {
        if (state?.AllSources == null)
        {
            return;
        }

        foreach (var source in state.AllSources)
        {
            switch (source.Status)
            {
                case FileSystemSourceStatus.None:
                case FileSystemSourceStatus.Setup:
                case FileSystemSourceStatus.Upgrade:
                    Setup(source);
                    break;
                case FileSystemSourceStatus.Removing:
                    Remove(source);
                    break;
            }
        }
    }

    private Task<int> Queue(string kind, FileSystemSource source, string name, Func<FileSystemSource, CancellationToken, Task<int>> job)
    {
        var key = kind + "_" + source.Id;
        if (_queued.TryGetValue(key, out var queued))
        {
            return queued;
        }

        var taskId = "FileSystemSource" + key + "_" + Interlocked.Increment(ref _sequence);
        var task = new DelegateTaskOperation<int>(taskId, TaskName.FromShortName(name + " " + source.Directory), context => Task.Run(async () =>
        {
            var cancellationToken = context.GetOwner().GetCancellationToken();
            await _gate.WaitAsync(cancellationToken);
            try
            {
                return await job(source, cancellationToken);
            }
            finally
            {
                _queued.TryRemove(key, out var _);
                _gate.Release();
            }
        }));

        var completion = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        if (!_queued.TryAdd(key, completion.Task))
        {
            return _queued.TryGetValue(key, out queued) ? queued : completion.Task;
        }

        ((Task<int>)_runner.RunAsync(task, typeof(int))).ContinueWith(run =>
        {
            if (run.IsCanceled)
            {
                completion.TrySetCanceled();
            }
            else if (run.IsFaulted)
            {
                completion.TrySetException(run.Exception.InnerExceptions);
            }
            else
            {
                completion.TrySetResult(run.Result);
            }
        }, TaskScheduler.Default);
        return completion.Task;
    }

    private async Task<int> SetupAsync(FileSystemSource queued, CancellationToken cancellationToken)
    {
        var source = FindSourceById(queued.Id);
        if (source == null)
        {
            return 0;
        }

        await SetStatusAsync(source.Id, FileSystemSourceStatus.Setup, "正在建立索引");
        try
        {
            var count = await _indexer.IndexAsync(source, cancellationToken);
            await _entries.ReplaceAsync(source);
            await (_semantic?.IndexSourceAsync(source, cancellationToken) ?? Task.CompletedTask);
            await (_faces?.IndexSourceAsync(source, cancellationToken) ?? Task.CompletedTask);
            await SetStatusAsync(source.Id, FileSystemSourceStatus.Completed, null, true);
            return count;
        }
        catch (OperationCanceledException)
        {
            // stopped (the program ends): the source stays in Setup and its setup runs again at the next start
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Index setup of source {SourceId} failed: {Directory}", source.Id, source.Directory);
            await SetStatusAsync(source.Id, FileSystemSourceStatus.SetupFail, ex.Message, true);
            throw;
        }
    }

    private async Task<int> RemoveAsync(FileSystemSource source, CancellationToken cancellationToken)
    {
        try
        {
            await _indexer.RemoveAsync(source);
            await _entries.RemoveAsync(source.Id);
            await (_semantic?.RemoveSourceAsync(source.Id) ?? Task.CompletedTask);
            await (_faces?.RemoveSourceAsync(source.Id) ?? Task.CompletedTask);
            // the row stays, Removed: the quarantine lists it, restores it or purges it when old enough
            await SetStatusAsync(source.Id, FileSystemSourceStatus.Removed, "已删除");
            _logger.LogInformation("Removed source {SourceId}: {Directory}", source.Id, source.Directory);
            await Dispatch(new DoneRemoveFileSystemSourceAction(source));
            return 1;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Removal of source {SourceId} failed: {Directory}", source.Id, source.Directory);
            await SetStatusAsync(source.Id, FileSystemSourceStatus.RemoveFail, ex.Message);
            await Dispatch(new FailRemoveFileSystemSourceAction(source, ex));
            throw;
        }
    }

    /// <summary>
    /// Writes the source's status and reloads the registry; <paramref name="keepRemoving"/>: a source marked for removal
    /// meanwhile (its setup ending) keeps its removal status.
    /// </summary>
    private async Task SetStatusAsync(string sourceId, FileSystemSourceStatus status, string statusText, bool keepRemoving = false)
    {
        using (var session = _sessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            var row = await session.GetAsync<FileSystemSource>(sourceId);
            if (row == null)
            {
                return;
            }

            if (keepRemoving && (row.Status == FileSystemSourceStatus.Removing || row.Status == FileSystemSourceStatus.RemoveFail || row.Status == FileSystemSourceStatus.Removed))
            {
                return;
            }

            row.Status = status;
            row.StatusText = statusText;
            row.ModifiedAtUtc = DateTime.UtcNow;
            await session.UpdateAsync(row);
            await transaction.CommitAsync();
        }

        await LoadAsync();
    }

    public void Dispose()
    {
        AfterChange -= OnSourcesChanged;
    }
}
