/*
 * Detects file-system changes under an indexed source directory by walking it and comparing each
 * entry found against the stored index records. StartNewChangeScan checks access, the subscription
 * and the source's state, then creates a detect task; ResumeChangeScan resumes an existing one.
 * Both run ScanChanges and then report completion to the detect task manager. ScanChanges walks
 * from the task's saved directory stack, fills batches of 1000 entries and hands each one to
 * ScanBatch. ScanBatch saves progress, classifies entries, enqueues the resulting changes on the
 * change queue and waits for them to be applied, while counts add up in one result object shared
 * by every batch.
 */
using Collections.Pooled;
using Microsoft.Extensions.Logging;
using Priravio;
using Priravio.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.FileSystem.FileChange.ChangeDetect;
using VeltaZa.FileSystem.FileChange.Contracts;

namespace VeltaZa.Backend.FileSystem.FileChange;

#nullable enable

/// <summary>
/// 文件系统变更扫描器
/// 扫描目标目录下的修改内容
/// </summary>
internal class DefaultFileSystemChangeScanner : IFileSystemChangeScanner
{
    private readonly IFileSystemChangeQueue _changeQueue;
    private readonly IFileSystemVolumeProvider _volumeProvider;
    private readonly IIndexTaskRepository _indexTaskRepository;
    private readonly IFileSystemChangeDetectTaskManager _detectTaskManager;
    private readonly ILogger _logger;
    private readonly IDataSession _session;
    private readonly IFileSystemWalkerFactory _walkerFactory;
    private readonly ISelfReference<DefaultFileSystemChangeScanner> _self;
    private IFileIndexChecker _fileIndexChecker;
    private readonly IFileSystemSourceAccessValidator _accessValidator;
    private readonly ISubscriptionContextAccessor _subscriptionContextAccessor;
    private IDataSession _statelessSession;
    private readonly INotificationService _notificationService;
    private readonly IJobProgressLogger _progressLogger;
    private IFileSystemStatisticsService _statisticsService;
    /// <summary>
    /// Every change produced by this scanner is tagged with Scan as its source.
    /// </summary>
    private const FileSystemChangeSource ChangeSource = FileSystemChangeSource.Scan;
    /// <summary>
    /// Set at the start of each ScanChanges run and read by FindPendingChange, together with
    /// _pendingPaths.
    /// </summary>
    private IQueryable<PendingFileSystemChange>? _pendingChanges;
    /// <summary>
    /// Holds the distinct pending paths only when the pending table had fewer than 100,000 rows;
    /// null otherwise, so lookups fall back to querying.
    /// </summary>
    private HashSet<string>? _pendingPaths;

    public DefaultFileSystemChangeScanner(IFileSystemChangeQueue changeQueue
      , IFileSystemVolumeProvider volumeProvider
      , IFileSystemChangeDetectTaskManager detectTaskManager
      , ILogger<DefaultFileSystemChangeScanner> logger
      , NHibernate.ISession session
      , IIndexTaskRepository indexTaskRepository
      , IFileSystemWalkerFactory walkerFactory
      , ISelfReference<DefaultFileSystemChangeScanner> self
      , IFileIndexChecker fileIndexChecker
      , IFileSystemSourceAccessValidator accessValidator
      , NHibernate.IStatelessSession statelessSession
      , ISubscriptionContextAccessor subscriptionContextAccessor
      , INotificationService notificationService
      , IJobProgressLogger progressLogger
      , IFileSystemStatisticsService statisticsService
        )
    {
        _changeQueue = changeQueue;
        _volumeProvider = volumeProvider;
        _detectTaskManager = detectTaskManager;
        _logger = logger;
        // The stateful session is used for flushes and pending-change queries, the stateless one
        // for the bulk record lookups in ScanBatch.
        _session = DataSessions.FromSession(session);
        _indexTaskRepository = indexTaskRepository;
        _walkerFactory = walkerFactory;
        _self = self;
        _fileIndexChecker = fileIndexChecker;
        _accessValidator = accessValidator;
        _subscriptionContextAccessor = subscriptionContextAccessor;
        _notificationService = notificationService;
        _progressLogger = progressLogger;
        _statisticsService = statisticsService;
        _statelessSession = DataSessions.FromStatelessSession(statelessSession);
    }

    /// <summary>
    /// 继续已创建的变更扫描
    /// </summary>
    public async Task<FileSystemChangeScanResult> ResumeChangeScan(IJobContext context, ResumeFileSystemChangeScanAction action)
    {
        // Resume runs before scanning so the task's saved directory stack lets the walk continue
        // where it stopped.
        await _detectTaskManager.Resume(action);
        var result = await ScanChanges(context, action, action.DetectTask);
        // Completion is reported only after ScanChanges returns; an exception from the scan skips
        // it.
        await _detectTaskManager.Complete(new FileSystemChangeDetectCompletion(action.TaskId, action.Source, action.Directory, result));
        return result;
    }

    /// <summary>
    /// 开始新的变更扫描
    /// </summary>
    public async Task<FileSystemChangeScanResult> StartNewChangeScan(IJobContext context, StartFileSystemChangeScanAction action)
    {
        Assertion.Assert(action.Directory != null, "action.Directory != null");
        Assertion.Assert(action.Source != null, "action.Source != null");
        var source = action.Source!;
        // Access is validated before the subscription check, so a source that fails validation
        // never reaches the expiry notification.
        _accessValidator.Validate(source, action.Directory);

        var subscription = _subscriptionContextAccessor.GetCurrent().CurrentSubscription;
        // A missing subscription is handled exactly like an expired one: the user is notified and
        // the scan aborts with a wrapped cancellation.
        var expired = subscription == null || await SubscriptionExpiration.IsExpiredAsync(subscription);
        if (expired)
        {
            await _notificationService.NotifyError("此订阅已到期，无法使用文件变更扫描");
            throw Failure.Wrap(new OperationCanceledException("此订阅已到期，无法使用文件变更扫描"), "End");
        }

        FileSystemChangeDetectTask task;
        // On recovery the task already exists, so the state checks and task creation are skipped
        // and the scan reuses it.
        if (context.IsRecovery)
        {
            task = action.DetectTask;
        }
        else
        {
            EnsureCanStartChangeScan(action);
            await _detectTaskManager.Create(action, source);
            task = action.DetectTask;
            // Flushing here persists the newly created task before the long scan begins.
            await _session.FlushAsync(default);
        }

        var result = await ScanChanges(context, action, task);
        await _detectTaskManager.Complete(new FileSystemChangeDetectCompletion(task.Id, action.Source!, action.Directory, result));
        // A second flush persists whatever Complete changed.
        await _session.FlushAsync(default);
        return result;
    }

    /// <summary>
    /// 检查是否可以执行变更检测
    /// </summary>
    public void EnsureCanStartChangeScan(StartFileSystemChangeScanAction action)
    {
        var source = action.Source;
        // Only None and Completed let the scan proceed; every other listed status, and any unknown
        // value, throws an InvalidOperationException reported silently.
        switch (source.Status)
        {
            case FileSystemSourceStatus.None:
            case FileSystemSourceStatus.Completed:
                break;
            case FileSystemSourceStatus.Setup:
            case FileSystemSourceStatus.SetupFail:
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException("索引尚未完成，不能执行变更检测")), false);
            case FileSystemSourceStatus.Upgrade:
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException("数据库升级中，不能执行变更检测")), false);
            case FileSystemSourceStatus.ChangeDetect:
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException("已处于变更检测状态，不能执行变更检测")), false);
            case FileSystemSourceStatus.ChangeProcess:
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException("处于变更处理状态，不能执行变更检测")), false);
            case FileSystemSourceStatus.Removing:
            case FileSystemSourceStatus.RemoveFail:
            case FileSystemSourceStatus.Removed:
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException("删除中或已删除，不能执行变更检测")), false);
            default:
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException($"非法状态：{source.Status}，不能执行变更检测")), false);
        }

        // Only a latest index task that is Queued or Running blocks the scan; any other
        // non-Completed status, or no task at all, lets it continue.
        var indexTask = _indexTaskRepository.GetLatestTask(source);
        if (indexTask != null && indexTask.Status != IndexTaskStatus.Completed)
        {
            var status = indexTask.Status;
            if (status == IndexTaskStatus.Queued || status == IndexTaskStatus.Running)
            {
                throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException("索引尚未完成，不能执行变更检测")), false);
            }
        }

        var directory = action.Directory;
        // A detect task already running on this directory or a related one blocks a new scan,
        // except in the development environment. The message distinguishes the same path from a
        // parent or child folder.
        var running = _detectTaskManager.FindByDirectory(directory);
        if (running != null && !HostEnvironment.IsDevelopment())
        {
            string message;
            if (PathHelper.IsSamePath(running.Directory, action.Directory))
            {
                message = "文件夹 ' " + running.Directory + "' 正在检测，请等待结束";
            }
            else
            {
                message = "父级/子级文件夹 '" + running.Directory + "' 正在检测，请等待结束";
            }
            throw FailureReport.Silent(Failure.Wrap(new InvalidOperationException(message)), false);
        }
    }

    /// <summary>
    /// 执行变更扫描，按批次处理
    /// </summary>
    private async Task<FileSystemChangeScanResult> ScanChanges(IJobContext context, FileSystemChangeScanAction action, FileSystemChangeDetectTask state)
    {
        if (state == null)
        {
            throw new ArgumentNullException("state");
        }

        var source = action.Source;
        var execution = context.Execution;
        var cancellationThrottle = JobExecution.CreateCancellationThrottle(execution);
        var taskId = state.Id;
        // An empty directory falls back to the source root, e.g. source C:\Data with directory ""
        // scans C:\Data. A directory such as D:\X fails IsParentOrSame below and throws.
        var directory = String.IsNullOrEmpty(action.Directory) ? source.Directory : action.Directory;

        if (!PathHelper.IsParentOrSame(source.Directory, directory))
        {
            throw Failure.Wrap(new InvalidOperationException("文件夹有误，请选择位于当前索引文件夹 '" + source.Directory + "' 之下的文件夹 "));
        }

        var processState = state.DirectoryProcessState;
        if (processState is null)
        {
            throw new ArgumentException("state.ProcessState should not be null for '" + source.Directory + "'", "DirectoryProcessState");
        }

        var directoryStack = processState.DirectoryStack;
        // A missing or empty stack means nothing is left to walk, so zero counts are returned
        // without marking the execution started.
        if (directoryStack == null || directoryStack.GetCount() == 0)
        {
            return new FileSystemChangeScanResult();
        }

        context.Execution.MarkStarted();
        var result = new FileSystemChangeScanResult();
        // The walker is initialized from the saved process state and stack, so a resumed task
        // continues from the directories still queued.
        var scanInfo = new FileSystemChangeScanInfo(processState, processState.DirectoryStack);
        using var walker = _walkerFactory.Create(source.Volume, new DirectoryInfo(directory), source.Id);

        walker.Initialize(null, scanInfo);
        var pendingChanges = _session.Query<PendingFileSystemChange>();
        // The distinct path set is loaded only when the pending table holds fewer than 100,000
        // rows, which keeps memory bounded for large queues.
        var pendingPaths = pendingChanges.Count() < 100_000
            ? pendingChanges.Select(x => x.Path).Distinct().ToHashSet()
            : null;
        _pendingChanges = pendingChanges;
        _pendingPaths = pendingPaths;

        var batchSize = 1000;
        var batchIndex = 0;
        // Reused by every batch and cleared per batch in ScanBatch; PathComparer governs how path
        // keys match.
        var records = new Dictionary<string, FileIndexRecord>(1000, PathComparer.Instance);
        var index = 0;
        var entries = new ScannedFileSystemEntry[batchSize];
        var paths = new string[batchSize];

        // batchIndex is incremented first, so numbering starts at 1. Exceptions are logged and
        // swallowed, so one failing batch does not stop the walk, and the counts already added to
        // result stay.
        async Task<bool> ProcessBatch(int count, string[] batchPaths, ScannedFileSystemEntry[] batchEntries, FileSystemChangeScanInfo batchScanInfo)
        {
            batchIndex++;
            try
            {
                await ScanBatch(directory, state, count, batchPaths, batchEntries, batchScanInfo, context, execution, source, taskId, batchIndex, records, result);
                return true;
            }
            catch (Exception ex)
            {
                _progressLogger.Log(context.Execution, source.Id, $"第 {batchIndex} 批次处理失败，已扫描 {batchScanInfo.DoneCount}，错误信息:{ex.Message}", JobLogLevel.Info, null, true);
                _logger.LogError(ex, "Error process BathIdx {BatchIdx}, {Message}", batchIndex, ex.Message);
                return false;
            }
        }

        while (walker.MoveNext())
        {
            var entry = walker.Current;
            entries[index] = entry;
            paths[index] = entry.Info.FullName;
            // When index reaches 999 the 1000th slot has just been filled, so the full arrays are
            // passed and index restarts at 0. Cancellation is checked on every full batch and only
            // on throttled intervals otherwise.
            if (index == batchSize - 1)
            {
                execution.CheckCancellation();
                await ProcessBatch(index + 1, paths, entries, walker.ScanInfo);
                index = 0;
            }
            else
            {
                if (cancellationThrottle.ShouldCheck())
                {
                    execution.CheckCancellation();
                }
                index++;
            }
        }

        // Leftover entries form a final short batch, e.g. 2,345 entries give two full batches and
        // then 345. The arrays are trimmed so stale entries from the previous batch are not
        // processed again.
        if (index > 0)
        {
            await ProcessBatch(index, paths.Take(index).ToArray(), entries.Take(index).ToArray(), walker.ScanInfo);
        }

        _progressLogger.Log(context.Execution, source.Id, $"{directory} 变更扫描完成，总计：新增 {result.NewCount}，更新 {result.ChangedCount}，删除 {result.DeletedCount}", JobLogLevel.Success, null, true);

        // Statistics track only new and deleted counts; a scan with only modifications skips the
        // update.
        if (result.NewCount > 0 || result.DeletedCount > 0)
        {
            await _statisticsService.UpdateChangeCounts(source, result.NewCount, result.DeletedCount);
        }
        return result;
    }

    /// <summary>
    /// 处理一个批次的扫描结果，写入变更队列并等待处理
    /// </summary>
    private async Task ScanBatch(string directory
      , FileSystemChangeDetectTask state
      , int count
      , string[] paths
      , ScannedFileSystemEntry[] entries
      , FileSystemChangeScanInfo scanInfo
      , IJobContext context
      , JobExecution execution
      , FileSystemSource source
      , string taskId
      , int batchIndex
      , Dictionary<string, FileIndexRecord> records
      , FileSystemChangeScanResult result)
    {
        execution.CheckCancellation();
        // Before any work, the batch logs its start and sends a heartbeat to the task manager. The
        // heartbeat carries a Clone() of the directory stack, not the live stack, and keeps the
        // existing process state Id so the saved progress entry is updated.
        _progressLogger.Log(context.Execution, source.Id, $"开始第 {batchIndex} 批次变更扫描，已扫描 {scanInfo.DoneCount}。总计：新增 {result.NewCount}，更新 {result.ChangedCount}，删除 {result.DeletedCount}", JobLogLevel.Info, null, true);

        //heartbeat 
        await _detectTaskManager.UpdateProgress(new FileSystemChangeDetectProgress(
            FileSystemChangeDetectStatus.InProgress,
            taskId,
            source,
            directory,
            new DirectoryProcessState(source.Id, scanInfo, scanInfo.DirectoryStack.Clone())
            {
                Id = state.DirectoryProcessState.Id
            }));

        // The pooled list is sized to the batch, cleared when returned to the pool and disposed
        // when the method exits.
        using var changes = new PooledList<FileSystemChange>(count, ClearMode.Always);

        // One query fetches the index records for every path in the batch.
        var existing = await FileIndexRecordQueries.GetByPaths(_statelessSession, paths);
        if (existing != null && existing.Count != 0)
        {
            // Clearing first ensures lookups only see records belonging to this batch.
            records.Clear();
            foreach (var record in existing)
            {
                records[record.Path] = record;
            }

            // The checks run in order: no record means created; a different file type means delete
            // plus create; a different write time means modified; a matching time with no index
            // found by the checker means modified; otherwise the entry is unchanged.
            foreach (var entry in entries)
            {
                if (execution.IsCancellationRequested)
                {
                    execution.CheckCancellation();
                }
                var info = entry.Info;
                // Entries without file info are skipped; unlike the branch below, existence is not
                // checked here.
                if (info == null)
                {
                    continue;
                }
                var path = info.FullName;
                var fileType = FileSystemInfoHelper.GetFileType(info);

                if (!records.TryGetValue(path, out var record))
                {
                    // 新增
                    result.NewCount++;
                    var created = FileSystemChange.Created(0L, source, ChangeSource, info, null, null);
                    changes.Add(created);
                    _progressLogger.Log(context.Execution, source.Id, created, "扫描到新文件 " + path, JobLogLevel.Info, true);
                    continue;
                }

                // A path whose type differs from its record (for example a file replaced by a
                // folder) counts once as deleted and once as new.
                if (fileType != record.FileType)
                {
                    // 类型变更：删除原记录并新增
                    result.DeletedCount++;
                    result.NewCount++;
                    changes.Add(FileSystemChange.Deleted(0L, source, ChangeSource, path, record, null, null));
                    var typeChanged = FileSystemChange.Created(0L, source, ChangeSource, info, null, null);
                    changes.Add(typeChanged);
                    _progressLogger.Log(context.Execution, source.Id, typeChanged, "扫描到文件类型变更 " + record.Path, JobLogLevel.Info, true);
                    continue;
                }

                if (!FileSystemInfoHelper.IsSameTime(record.LastWriteAtUtc, info.LastWriteTimeUtc))
                {
                    // 有更改
                    result.ChangedCount++;
                    var modified = FileSystemChange.Modified(0L, source, ChangeSource, record, info, null, null);
                    changes.Add(modified);
                    _progressLogger.Log(context.Execution, source.Id, modified, "扫描到文件修改 " + record.Path, JobLogLevel.Info, true);
                    continue;
                }

                // Reached only when type and write time both match; an entry that still has its
                // index produces no change.
                if (_fileIndexChecker.HasIndex(record))
                {
                    continue;
                }

                // 索引缺失
                result.ChangedCount++;
                var missing = FileSystemChange.Modified(0L, source, ChangeSource, record, info, null, null);
                changes.Add(missing);
                _progressLogger.Log(context.Execution, source.Id, missing, "扫描到文件索引缺失 " + record.Path, JobLogLevel.Warning, true);
            }
        }
        else
        {
            // With no stored records for this batch, every entry that still exists is reported as
            // new.
            foreach (var entry in entries)
            {
                if (execution.IsCancellationRequested)
                {
                    execution.CheckCancellation();
                }
                var info = entry.Info;
                if (info == null || !info.Exists)
                {
                    continue;
                }
                var path = info.FullName;
                result.NewCount++;
                var created = FileSystemChange.Created(0L, source, ChangeSource, info, null, null);
                changes.Add(created);
                _progressLogger.Log(context.Execution, source.Id, created, "扫描到新文件 " + path, JobLogLevel.Info, true);
            }
        }

        // Changes are handed to the queue with a completion source and awaited in 5-second slices,
        // and cancellation is checked before each wait.
        if (changes.Count != 0)
        {
            // 变更队列 应用
            var completion = new TaskCompletionSource();
            _changeQueue.Enqueue(source, changes, completion, FileSystemChangePriority.Scan, false);
            var waitCount = 0;
            while (true)
            {
                execution.CheckCancellation();
                try
                {
                    await completion.Task.WaitAsync(TimeSpan.FromSeconds(5), execution.CancellationToken);
                    break;
                }
                catch (TimeoutException)
                {
                    var pending = _changeQueue.GetPendingCount();
                    // waitCount is checked before it is incremented, so giving up first becomes
                    // possible on the 12th timeout, about 60 seconds. As long as the queue still
                    // reports pending items, the loop keeps waiting until completion or
                    // cancellation.
                    if (waitCount > 10 && pending == 0)
                    {
                        _progressLogger.Log(context.Execution, source.Id, "等待队列... " + FileSystemChangeFormatter.Describe(changes[0]) + " 等待变更队列超时，跳过", JobLogLevel.Warning, null, true);
                        break;
                    }
                    // The suffix appears only when more than one item is pending, e.g. pending 3
                    // adds the count, pending 1 or 0 adds nothing.
                    var message = "等待队列... " + FileSystemChangeFormatter.Describe(changes[0]) + (pending > 1 ? $" 等 {pending} 个文件/文件夹" : "");
                    _progressLogger.Log(context.Execution, source.Id, message, JobLogLevel.Warning, null, true);
                    waitCount++;
                }
            }
        }

        LogBatchCompleted(batchIndex, directory, context, source, result);
    }

    private void LogBatchCompleted(int batchIndex, string directory, IJobContext context, FileSystemSource source, FileSystemChangeScanResult result)
    {
        _progressLogger.Log(context.Execution, source.Id, $"批次 {batchIndex} 完成, {directory}。总计：新增 {result.NewCount}，更新 {result.ChangedCount}，删除 {result.DeletedCount}", JobLogLevel.Info, null, true);
    }

    /// <summary>
    /// 删除指定路径的待处理变更
    /// </summary>
    private async Task<PendingFileSystemChange?> RemovePendingChange(string path)
    {
        // The newest matching pending change is read before the delete, so the caller receives the
        // removed entry. The HQL delete then removes every row with that path through a positional
        // parameter, and null is returned when nothing matches.
        var pending = FindPendingChange(path);
        if (pending == null)
        {
            return null;
        }
        await _session.CreateQuery($"delete from {typeof(PendingFileSystemChange).FullName} where {nameof(PendingFileSystemChange.Path)} = ?")
            .SetParameter<string>(0, path)
            .ExecuteUpdateAsync();
        return pending;
    }

    private PendingFileSystemChange? FindPendingChange(string path)
    {
        // The path set is a quick negative filter: a path absent from it returns null without a
        // query. When the set is null, every lookup goes to the database and picks the newest row
        // by CreatedAt.
        if (_pendingPaths != null && !_pendingPaths.Contains(path))
        {
            return null;
        }
        return _pendingChanges!.OrderByDescending(x => x.CreatedAt).FirstOrDefault(x => x.Path == path);
    }
}
