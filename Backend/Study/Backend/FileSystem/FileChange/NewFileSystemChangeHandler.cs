/*
 * Drains a blocking queue of text change sets for as long as the run context is not stopping,
 * turns each change into indexed directory entities, writes them in one batch per set and then
 * signals the set's completion. One scheduler is built up front and shared by every iteration, and
 * exit-state handling runs once before the loop, with its errors logged rather than thrown. Each
 * iteration opens its own data scope and FileChangeContext, so tracked entities and pending work
 * do not carry over from one set to the next.
 */
using System.Collections.Concurrent;
using Collections.Pooled;
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics;
using Threading.Tasks.Scheduling;

namespace Study.Backend.FileSystem.FileChange;

internal partial class NewFileSystemChangeHandler : IDisposable
{
    async Task StartHandleCoreAsync(RunContext runContext, FileChangeTarget target, BlockingCollection<TextChangeSet<TextChangeFlag>> internalQueue)
    {
        // Started before the scheduler is built because the scheduler receives it as its exit
        // monitor, with a one-minute span.
        var exitMonitor = new CancelableOperationTimer(TimeSpan.FromMinutes(1));
        exitMonitor.Start();
        var scheduler = new TaskWorkScheduler(ToOperationDelay(RunContextSettings.MinOperationDelayInMs(runContext)),
            null, exitMonitor,
            this.debugLogger, "文本变更处理", RunContextSettings.IntensiveRunOperationCount(runContext),
            workObserver,
            null,
            pauseGate, throttle, clock, progressReporter, memoryMonitor, statusPublisher
        );

        if (debugLogger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
            debugLogger.LogDebug("HandleExitingAsync");
        // This scope is disposed before the loop starts; each iteration opens its own.
        using (var scope = DataScope.Begin(runContext.Services))
        {
            try
            {
                await HandleExitingAsync(RunContextSettings.ExitState(runContext), target, scope, scheduler);
            }
            catch (Exception e)
            {
                debugLogger.LogError(e, "HandleExitingError");
            }
        }

        var takeTimeout = GetTakeTimeout();
        // Reused across iterations and cleared at the top of each one, so a single-payload set
        // needs no new list.
        var pendingChanges = new List<TextChangeFlag>(400);
        var entitiesToWrite = new List<IndexedDirectoryEntity>(400);
        var needRemoveIndex = new List<PendingIndexRemoval>();

        while (!runContext.Lifetime.IsStopping)
        {
            pendingChanges.Clear();
            entitiesToWrite.Clear();

            // Checked before a scope is opened, so a paused handler holds no scope while it waits.
            if (pauseGate.IsPaused)
            {
                debugLogger.LogInformation("Pause");
                await pauseGate.WaitResumeAsync();
            }

            using var scope = DataScope.Begin(runContext.Services);
            using var context = new FileChangeContext(ScopeAccessor.GetProvider(scope));
            AttachScheduler(context, scheduler);
            var entityBuilder = ServiceScopeExtensions.Resolve<IndexedEntityBuilder>(scope);
            if (debugLogger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
                debugLogger.LogDebug("TakeQueue PendingFlush {Count}", context.PendingCount);

            TextChangeSet<TextChangeFlag> set;
            // A bounded wait is used only when the previous set left failed removals to retry;
            // otherwise the handler blocks until an item arrives or the lifetime token is
            // cancelled.
            if (needRemoveIndex.Count > 0)
            {
                using (var cancelSource = TokenSources.CreateTimeout(takeTimeout))
                {
                    try
                    {
                        set = internalQueue.Take(cancelSource.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // Timeout path: nothing new arrived, so pending work is flushed and the
                        // retry list dropped, and the assertions check that nothing is left
                        // pending and the scheduler is running before the next wait.
                        await FlushPendingAsync(context, scheduler);
                        needRemoveIndex.Clear();
                        Assertion.Assert(context.PendingCount == 0);
                        Assertion.Assert(scheduler.Status is Threading.QueueStatus.Running);
                        continue;
                    }
                }
            }
            else
            {
                // The context is reset only before the unbounded wait, never while retries are
                // outstanding.
                ResetContext(context);
                set = internalQueue.Take(runContext.Lifetime.Token);
            }

            IList<TextChangeFlag> changes;
            // A set carries either one Payload or a non-empty Payloads list, and both shapes are
            // fed through the same loop below.
            if (set.Payload != null)
            {
                if (debugLogger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
                    debugLogger.LogDebug("HandlePayload {Payload}", set.Payload.Print());
                Assertion.Assert(set.Payload != null);
                pendingChanges.Add(set.Payload);
                changes = pendingChanges;
            }
            else
            {
                Assertion.Assert(set.Payloads is { Count: > 0 }, "Change should has one or many payloads");
                if (debugLogger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug))
                    debugLogger.LogDebug("HandlePayload {Count}  {First}", set.Payloads.Count, set.Payloads[0].Print());
                changes = set.Payloads;
            }

            try
            {
                for (int i = 0; i < changes.Count; i++)
                {
                    var change = changes[i];
                    // A change is skipped when it touches the directory currently being worked on,
                    // either as its new or old path so renames match too, or, if no item is
                    // current, when it matches a pending removal.
                    if (target != null)
                    {
                        bool cancelledByFlushError;
                        var current = target.CurrentWork?.CurrentItem;
                        if (current != null)
                            cancelledByFlushError = current is DirectoryWorkItem work && (work.Path == change.Path || work.Path == change.OldPath);
                        else
                            cancelledByFlushError = target.PendingRemovals is { Count: > 0 } removals && removals.Any(x => IsSameEntry(x, change));

                        if (cancelledByFlushError)
                        {
                            debugLogger.LogWarning("[ChangeCancelledBecauseFlushError] ChangeType: {ChangeType}, Path: {Path}", change.ChangeType, change.Path);
                            if (set.Completion != null)
                                await CompleteSetAsync(context, scheduler, set, set.Completion);
                            continue;
                        }
                    }

                    _ = change.Entity;
                    // The pooled list is disposed at the end of each change, so its entities are
                    // copied into entitiesToWrite first.
                    using var entities = await PooledResults.ToPooledListAsync<IndexedDirectoryEntity>(entityBuilder.BuildAsync(change, null, set.Origin));
                    ApplyChange(entities, change);
                    entitiesToWrite.AddRange(entities);
                    foreach (var entity in entities)
                        context.Track(entity);
                }

                if (entitiesToWrite.Count > 0)
                    await WriteEntitiesAsync(context, scheduler, entitiesToWrite);

                if (set.Completion != null)
                    await CompleteSetAsync(context, scheduler, set, set.Completion);
            }
            catch (Exception e)
            {
                // The set's completion is failed before the exception is rethrown, which ends the
                // loop and the method.
                var completion = set.Completion;
                if (completion != null)
                    FailSet(set, e, completion);
                throw;
            }

            totalHandledCount += changes.Count;
            // The retry list is rebuilt after every set. For example, with three failed removals
            // and a RetryBudget of 0 it stays empty, so the next Take blocks with no timeout.
            needRemoveIndex.Clear();
            var failedRemovals = context.FailedRemovals;
            if (failedRemovals.Count > 0 && scheduler.RetryBudget > 0)
                needRemoveIndex.AddRange(failedRemovals);
        }
    }
}
