/*
 * Drives batched indexing of items into a search index. IndexAsync writes each item through the
 * current writer, waits out any user pause or memory pause signal, saves the batch, lets
 * subclasses update the context, and then swaps in a new writer from RecreateWriterAsync.
 * FinishAsync saves whatever batch is still open and then waits, for up to an hour, on the jobs
 * held in _timeoutTasks. Finished jobs are merged into the main index through a temporary index.
 * The counters _batchCount, _savedCount and _totalCount, together with _lastMessage, are shared
 * across these calls: BatchEndAsync and FinishAsync rely on IndexAsync having set them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Microsoft.Extensions.Logging;
using Priravio;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts.Options;
using VeltaZa.Backend.FileSystem.SearchEngine.Search;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.FileSystem.SearchEngine.Indexing;

internal abstract partial class IndexingScheduler<T, TRaw, TContext> : IDisposable where TRaw : ISrcData
{
    /// <summary>
    /// 2 * 1024 * 1024 = 2,097,152 bytes; IsMemoryPressureHigh compares the buffered byte count
    /// against this value.
    /// </summary>
    private const long MemoryThreshold = 2 * 1024 * 1024;
    private const bool SaveProgress    = true;

    private IIndexingWriter<T, TRaw> _writer;
    private readonly ILogger _logger;
    private int _flushCount;

    private readonly IndexingProgress _progress;

    private readonly string _name;

    private readonly AggregatedMemoryLimiter _memoryLimiter;

    private readonly IndexStateManager _indexStateManager;

    private TContext _state;

    /// <summary>
    /// Prefix for every log message about the pending timed-out jobs in FinishAsync and
    /// ProcessTimeoutTasksAsync.
    /// </summary>
    private const string SuspendedTimeoutTasks = "有被挂起的超时任务";

    /// <summary>
    /// Items written since the last save; each save path adds it to _savedCount and then resets it
    /// to zero.
    /// </summary>
    private int _batchCount;

    private int _totalCount;

    private int _savedCount;

    /// <summary>
    /// Last item written. BatchEndAsync and FinishAsync pass it to SaveAsync and assert that it is
    /// set.
    /// </summary>
    private T? _lastMessage;

    private readonly PauseController _pauseController;

    private int _errorCount;

    /// <summary>
    /// Queue that FlushErrors drains after every saved batch.
    /// </summary>
    private BlockingCollection<IndexingError<T>> _errorQueue;

    private readonly TimeSpan _timeoutTaskTimeoutTime     = TimeSpan.FromMinutes(5);
    private readonly TimeSpan _timeoutTaskIntervalTime    = TimeSpan.FromMinutes(1);
    /// <summary>
    /// Jobs still being waited on. ProcessTimeoutTasksAsync removes finished entries from this list
    /// in place, which is what ends the wait loop in FinishAsync.
    /// </summary>
    private readonly List<TimeoutTask<T, TRaw>> _timeoutTasks = new(16);

    protected bool _autoSave = true;

    protected abstract string GetDisplayName(T item, bool detailed);
    protected abstract bool TryGetId(T item, out int id);
    protected abstract Task<TContext> UpdateStateAsync(IIndexingWriter<T, TRaw> writer, BatchResult<T, TRaw> result, TContext state);
    protected abstract Task<IIndexingWriter<T, TRaw>> RecreateWriterAsync(IIndexingWriter<T, TRaw> writer);

    public IndexingScheduler(IIndexingWriter<T, TRaw> writer, TContext state, IndexingProgress progress, ILogger logger, string name, AggregatedMemoryLimiter memoryLimiter, IndexStateManager indexStateManager, BlockingCollection<IndexingError<T>> errorQueue, PauseController pauseController)
    {
        this._writer        = writer;
        this._state         = state;
        this._progress      = progress;
        this._logger        = logger;
        this._name          = name;
        this._memoryLimiter = memoryLimiter;
        this._indexStateManager = indexStateManager;
        this._errorQueue = errorQueue;
        this._pauseController = pauseController;
    }

    public WriterStatus Status => _writer.Status;

    public bool HasChanges() => _writer.HasChanges();

    public void StopProgress()
    {
        _progress.Stop();
    }

    /// <summary>
    /// With nameOnly set this returns just the file name; otherwise it returns the shortened path
    /// from PathDisplay.
    /// </summary>
    protected string GetFileName(TRaw file, bool nameOnly)
    {
        if (!nameOnly) return PathDisplay.GetShortPath(file.Entry.File);
        return file.Entry.File.Name;
    }

    public ValueTask<List<T>> GetPendingAsync() => _writer.GetPendingAsync();

    public TContext State { get => _state; set => _state = value; }

    public int BatchCount => _batchCount;

    public int SavedCount => _savedCount;

    public int TotalCount => _totalCount;

    protected virtual Task OnIndexedAsync(int[] ids) => Task.CompletedTask;
    protected virtual Task OnTimeoutTasksAbandonedAsync() => Task.CompletedTask;

    /// <summary>
    /// Before reading any job's source directory, waits for that job to flush. Copies each job's
    /// segments into one temporary index and collects the terms each job marked as deleted. Those
    /// deletes are applied to the main index before the merged segment is added, so they cannot
    /// remove the newly added documents.
    /// </summary>
    public async Task MergeAsync(List<TimeoutTask<T, TRaw>> tasks)
    {
        // The temporary index uses a batch-limit flush policy of 10000 with a 60-second limit.
        var tempIndex = TempIndex.Create(_indexStateManager.GetIndexSettings(), new FlushSettings(new BatchLimitFlushPolicy(new BatchLimit(10000, TimeSpan.FromSeconds(60))), null));
        var deletedTerms = new List<Term>();

        for (var i = 0; i < tasks.Count; i++)
        {
            var task = tasks[i];
            await task.Indexing.GetJob().WaitFlushedAsync();

            tempIndex.GetWriter().AddIndexes(new Directory[] { task.Indexing.GetJob().Source.Directory });
            var terms = task.Indexing.GetJob().Source.Index.GetDeletedTerms();
            if (terms != null)
            {
                deletedTerms.AddRange(terms);
            }
        }

        if (deletedTerms.Count > 0)
        {
            _indexStateManager.GetMainIndex().DeleteDocuments(deletedTerms.ToArray());
        }

        tempIndex.Commit();
        _indexStateManager.GetMainIndex().AddSegment(tempIndex.Directory, tempIndex.GetCommitData());

        // Reads each job's result; missing results are dropped. Ids that TryGetId rejects come
        // back as 0 and are filtered out by the id > 0 check.
        var ids = tasks
            .Select(t => t.Indexing.GetResultTask().Result)
            .Where(item => item != null)
            .Select(GetIdOrZero)
            .Where(id => id > 0)
            .ToArray();
        if (ids.Length > 0)
        {
            await OnIndexedAsync(ids);
        }
    }

    private static void BeginJobScope(ScopedLogger<IndexLogState> logger, Diagnosis diagnosis, JobContext jobContext, BaseInfo? baseInfo)
    {
        var scope = LogScope.Create<IndexLogState>(logger, baseInfo, jobContext.Id);
        diagnosis.Attach(scope, jobContext.Name);
    }

    protected virtual void LogFiles(LogSeverity severity, string message, TRaw[] files)
    {
    }

    private static void ValidateWriter(IIndexingWriter<T, TRaw> writer)
    {
    }

    private IEnumerable<string> GetFileNames(TRaw[] files, bool nameOnly)
    {
        return files.Select(f => GetFileName(f, nameOnly));
    }

    private static bool IsMemoryPressureHigh()
    {
        return MemoryStatistics.GetBufferedBytes() > MemoryThreshold;
    }

    /// <summary>
    /// Replaces the writer in the same way IndexAsync does after each batch.
    /// </summary>
    public async Task RefreshAsync()
    {
        _writer = await RecreateWriterAsync(_writer);
    }

    /// <summary>
    /// Saves the open batch and moves its count into _savedCount. The asserts require at least one
    /// item to have been written since the last save.
    /// </summary>
    public async Task<TContext> BatchEndAsync(TContext state)
    {
        Assertion.Assert(_batchCount > 0);
        Assertion.Assert(_lastMessage != null);

        var result = await SaveAsync(state, _batchCount, _lastMessage!, true, null);
        _savedCount += _batchCount;
        _batchCount = 0;
        return result;
    }

    /// <summary>
    /// The final save runs even when the batch count is zero, as long as the writer still holds
    /// pending items. It is given a 30-minute timeout.
    /// </summary>
    public async Task FinishAsync(TContext state)
    {
        Log(LogSeverity.Status, "即将完成...");

        if (_batchCount > 0 || _writer.GetPendingCount() > 0)
        {
            Assertion.Assert(_lastMessage != null);
            await SaveAsync(state, _batchCount, _lastMessage!, false, TimeSpan.FromMinutes(30));
            _savedCount += _batchCount;
            _batchCount = 0;
        }

        #region 清理超时任务
        if (_timeoutTasks.Count > 0)
        {
            var total = _timeoutTasks.Count;
            _logger.LogError(SuspendedTimeoutTasks + " -{Total} 个, {Items}", total, string.Join("\r\n", _timeoutTasks.Select(t => t.Indexing.GetJob().Source.Entry.File.Path)));
            // Sets a one-hour overall limit on waiting; the limit is checked at the top of each
            // loop pass.
            var globalCts = new CancellationTokenSource();
            globalCts.CancelAfter(TimeSpan.FromHours(1));

            var clock = Stopwatch.StartNew();
            while (_timeoutTasks.Count > 0)
            {
                if (globalCts.IsCancellationRequested)
                {
                    break;
                }

                Log(LogSeverity.Status, SuspendedTimeoutTasks + $" -> 等等他们... （{total - _timeoutTasks.Count}/{total} 个, {clock.Elapsed.TotalMinutes:0.00} 分钟）");

                // Each pass waits up to five minutes for any job's result. When the wait does not
                // report a timeout, finished jobs are processed and removed from _timeoutTasks.
                var timedOut = await TaskTimeout.WaitAsync(Task.WhenAny(_timeoutTasks.Select(t => t.Indexing.GetResultTask())), TimeSpan.FromMinutes(5));
                if (!timedOut)
                {
                    await ProcessTimeoutTasksAsync(_timeoutTasks);
                }
            }

            // Jobs still in the list after the loop are abandoned, and subclasses are notified
            // through OnTimeoutTasksAbandonedAsync.
            if (_timeoutTasks.Count > 0)
            {
                _logger.LogError(SuspendedTimeoutTasks + " -> 决定跳过... （{Num}/{Total} 个）", total - _timeoutTasks.Count, total);
                await OnTimeoutTasksAbandonedAsync();
            }
        }
        #endregion

        Log(LogSeverity.Status, "完成");
    }

    protected virtual void Log(LogSeverity severity, string message)
    {
        IndexingLog.Write(_logger, _memoryLimiter, severity, message);
    }

    protected virtual void LogItem(LogSeverity severity, string message, T item)
    {
        IndexingLog.Write(_logger, _memoryLimiter, severity, message);
    }

    protected virtual void LogFile(LogSeverity severity, string message, TRaw file)
    {
        IndexingLog.Write(_logger, _memoryLimiter, severity, message);
    }

    /// <summary>
    /// Collects jobs whose result task has completed, releases each of them, merges them into the
    /// main index and disposes them, then removes them from the list. Returns the number removed,
    /// or 0 when nothing had finished.
    /// </summary>
    private async Task<int> ProcessTimeoutTasksAsync(List<TimeoutTask<T, TRaw>> tasks)
    {
        List<TimeoutTask<T, TRaw>>? completed = null;

        for (var i = 0; i < tasks.Count; i++)
        {
            var task = tasks[i];
            if (task == null) continue;

            var indexing = task.Indexing;
            if (indexing == null) continue;

            var resultTask = indexing.GetResultTask();
            if (resultTask == null || !resultTask.IsCompleted) continue;

            // Reading Result on a faulted task throws, so a failed job stops processing here,
            // before it is released or merged.
            _ = indexing.GetResultTask().Result;   // 暴露出异常。

            var result = indexing.GetResultTask().Result;
            Log(LogSeverity.Status, SuspendedTimeoutTasks + $" -> 等待成功({(completed?.Count ?? 0) + 1}/{tasks.Count})... {(result != null ? GetDisplayName(result, true) : null)}");
            indexing.GetJob().Release();

            completed ??= new List<TimeoutTask<T, TRaw>>();
            completed.Add(task);
        }

        if (completed == null || completed.Count <= 0)
        {
            return 0;
        }

        await MergeAsync(completed);

        for (var i = 0; i < completed.Count; i++)
        {
            completed[i].Indexing.Dispose();
        }

        // A batch is disposed only when none of its jobs remain unfinished and all of its items
        // report completion. For example, with jobs A and B in batch 1, job C in batch 2, and A
        // and C finished, only batch 2 is a candidate.
        var finishedBatches = completed
            .GroupBy(t => t.Batch)
            .Select(g => g.Key)
            .Except(tasks.Except(completed).GroupBy(t => t.Batch).Select(g => g.Key))
            .Where(batch => batch.Items.All(item => item.IsCompleted()))
            .ToArray();
        if (finishedBatches != null && finishedBatches.Length > 0)
        {
            for (var i = 0; i < finishedBatches.Length; i++)
            {
                finishedBatches[i].Dispose();
            }
        }

        return completed.Count == 0 ? 0 : tasks.RemoveAll(t => completed.Contains(t));
    }

    /// <summary>
    /// An empty list returns null and leaves counters and progress untouched. Otherwise, given 100
    /// saved items and 20 new ones, the batch count goes to 20 and the total rises by 20. After the
    /// save, the saved count is 120 and the batch count is 0.
    /// </summary>
    public async Task<BatchResult<T, TRaw>?> IndexAsync(IReadOnlyList<T> items, TContext state)
    {
        if (items.Count == 0)
        {
            return null;
        }

        _progress.Restart();

        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];
            _batchCount++;
            _totalCount++;
            _lastMessage = item;

            // Each write receives its own lease from the memory limiter; _memoryLimiter.Release()
            // is called after the batch is saved.
            await _writer.WriteAsync(item, _memoryLimiter.CreateLease());

            LogItem(LogSeverity.Detail, "索引 " + GetDisplayName(item, false), item);
        }

        // The pause checks run after all items are written and before the save, so a paused batch
        // is held unsaved until it is resumed.
        if (_pauseController.IsPaused())
        {
            Log(LogSeverity.Status, "Indexing paused");
            await _pauseController.WaitResumeAsync();
            Log(LogSeverity.Status, "Indexing resumed");
        }

        var signal = _memoryLimiter.GetPauseSignal();
        if (signal != null)
        {
            Log(LogSeverity.Status, "Indexing paused by signal");
            await signal;
        }

        // The last item of this call labels the save.
        var result = await SaveBatchAsync(_writer, items[items.Count - 1], _batchCount, "保存进度", null);
        ValidateWriter(_writer);

        // A context that also implements the observer interface is told about the saved batch
        // before UpdateStateAsync produces the next context.
        if (state is IBatchResultObserver<T, TRaw> observer)
        {
            await observer.OnBatchSavedAsync(result);
        }

        State = await UpdateStateAsync(_writer, result, state);
        ValidateWriter(_writer);
        _memoryLimiter.Release();
        _savedCount += _batchCount;
        _batchCount = 0;

        // A fresh writer is created after every saved batch; Dispose only disposes the writer that
        // is current at that point.
        _writer = await RecreateWriterAsync(_writer);
        FlushErrors();
        _progress.Restart();

        return result;
    }

    /// <summary>
    /// Returns at once when the queue is empty. Otherwise it drains the queue, writes one status
    /// line per error, and logs either each inner exception with its index or the outer exception.
    /// The drained count is added to _errorCount.
    /// </summary>
    private void FlushErrors()
    {
        var queue = _errorQueue;
        if (queue == null)
        {
            return;
        }

        if (queue.Count <= 0)
        {
            return;
        }

        var count = 0;
        while (_errorQueue.TryTake(out var error))
        {
            count++;
            var exception = error.GetException();
            var item = error.GetItem();
            var path = GetDisplayName(item, false);
            Log(LogSeverity.Status, "Indexing error " + error.GetMessage() + ", with file " + path);

            var errors = error.GetInnerExceptions();
            if (errors != null && errors.Length > 0)
            {
                for (var i = 0; i < errors.Length; i++)
                {
                    var inner = errors[i];
                    _logger.LogError(inner, "Indexing error[{Idx}] {ErrorMessage}, with file '{Path}'", i, inner.Message, path);
                }
            }
            else
            {
                _logger.LogError(exception, "Indexing error {ErrorMessage}, with file '{Path}'", error.GetMessage(), path);
            }
        }

        _errorCount += count;
    }

    public void Dispose()
    {
        _writer.Dispose();
    }

    /// <summary>
    /// Turns a failed id lookup into 0, which MergeAsync treats as no id.
    /// </summary>
    private int GetIdOrZero(T item)
    {
        if (!TryGetId(item, out var id))
        {
            return 0;
        }
        return id;
    }
}
