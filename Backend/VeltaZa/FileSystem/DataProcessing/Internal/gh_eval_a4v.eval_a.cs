/*
 * Takes queued file-system changes, works out the corpus field each change belongs to, and awaits
 * the extraction tasks that gh_eval_az8.eval_a builds for it. The constructor opens one service
 * scope, and the change sinks and the delete processor are resolved from that scope.
 * ProcessChangesAsync and ProcessRecentAsync walk a list of changes and filter out flagged
 * changes. ProcessChangesAsync stops early once the session held by its batch object is replaced.
 * CollectItem sorts each batch item into a per-field extraction group or a direct-processing list.
 * UpdateAfterDelayAsync waits, updates when a check passes, records lock ownership and then
 * completes the pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.FileSystem.DataProcessing.Internal;

internal partial class gh_eval_a4v : IDisposable
{
    private readonly gh_eval_qc _context;
    private readonly ILogger _logger;
    private readonly gh_eval_a5t _storage;
    private readonly gh_eval_a4c _indexingState;
    private readonly gh_eval_a0m _fieldResolver;
    private gh_eval_aao _scopeFactory;
    private readonly gh_eval_ayd _handlerRegistry;
    private gh_eval_au4 _queueSettings;
    private readonly gh_eval_gg _settings;
    private gh_eval_at5 _consistency;
    private readonly IServiceScope _serviceScope;
    private readonly gh_eval_ar9<gh_eval_awk>[] _changeSinks;
    private readonly gh_eval_a3m _deleteProcessor;
    private const string FlushErrorTag = "[ChangeCancelledBecauseFlushError]";
    private int _pendingCount;
    private const bool TraceChanges = false;
    [NonSerialized]
    private string _statusPrefix;
    private readonly gh_eval_arx _mimeResolver = new gh_eval_arx();
    /// <summary>
    /// Keys use OrdinalIgnoreCase, so paths that differ only in letter case, such as "A.txt" and
    /// "a.TXT", share one entry.
    /// </summary>
    private readonly Dictionary<string, gh_eval_arw<gh_eval_awk, gh_eval_ar2>> _pendingByPath = new Dictionary<string, gh_eval_arw<gh_eval_awk, gh_eval_ar2>>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Starts with capacity for a single change and grows as entries are added.
    /// </summary>
    private readonly List<gh_eval_a4y> _remainingChanges = new List<gh_eval_a4y>(1);
    private readonly TimeSpan _lockTimeout = TimeSpan.FromMinutes(10);

    public gh_eval_a4v(gh_eval_qc context, ILogger<gh_eval_a4v> logger, gh_eval_a5t storage, gh_eval_a4c indexingState, gh_eval_a0m fieldResolver, gh_eval_au4 queueSettings, gh_eval_aao scopeFactory, gh_eval_avc changeRegistry, gh_eval_ayd handlerRegistry, gh_eval_gg settings, gh_eval_at5 consistency)
    {
        _context = context;
        _logger = logger;
        _storage = storage;
        _indexingState = indexingState;
        _fieldResolver = fieldResolver;
        _queueSettings = queueSettings;
        _scopeFactory = scopeFactory;
        _handlerRegistry = handlerRegistry;
        _settings = settings;
        _consistency = consistency;
        // The scope is created once per instance and kept in a field, so everything resolved from
        // it below shares its lifetime.
        _serviceScope = scopeFactory.eval_f9();
        // ToArray enumerates the registrations once, so later use sees a fixed set of sinks.
        _changeSinks = _serviceScope.ServiceProvider.GetServices<gh_eval_ar9<gh_eval_awk>>().ToArray();
        // The delete processor receives every registered IFileSystemDeleteHandler, a gh_eval_a3l
        // over the same storage, and a logger resolved from the same scope.
        _deleteProcessor = new gh_eval_a3m(
            _serviceScope.ServiceProvider.GetServices<IFileSystemDeleteHandler>().ToArray(),
            new gh_eval_a3l(storage),
            consistency,
            indexingState,
            _serviceScope.ServiceProvider.GetRequiredService<ILogger<gh_eval_a3m>>());
    }

    /// <summary>
    /// Item callback handed to the queue in CreateQueue. If the object version is exactly one
    /// behind the file version (Version 4, FileVersion 5), the item counts as current and is
    /// dropped. Otherwise (Version 3, FileVersion 5) it goes to eval_a(entry, state).
    /// </summary>
    private async Task HandleQueuedItemAsync(gh_eval_ar3<gh_eval_awk, gh_eval_ar2> entry, gh_eval_a3s state, CancellationToken cancellationToken)
    {
        gh_eval_awk source = entry.eval_a;
        bool isCurrent;
        isCurrent = source.Version + 1 == state.FileVersion;
        // The level check avoids building the concatenated template and the argument array when
        // debug logging is off.
        if (_logger.IsEnabled(LogLevel.Debug))
        {
            _logger.LogDebug((isCurrent ? gh_eval_oq.eval_b + "[ChangeCancelledBecauseFlushError]" : gh_eval_oq.eval_b) + gh_eval_oq.eval_d + " Path: {Path} Removed from objects FileSystemVersionMissMatch FileSystemCurrent::{FileSystemCurrent} Object::{ObjectVersion} Change::{ChangeType} PrevChange::{PreviousChangeType} Item::{IntentItem}", [source.Path, state.FileVersion, source.Version, entry.eval_b.eval_g, entry.eval_b.eval_g, entry.e]);
        }

        if (isCurrent)
            return;
        await eval_a(entry, state).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns true whenever Version + 1 &lt;= FileVersion. With FileVersion 5, Version 2 gives 3
    /// &lt; 5 and returns true, while Version 5 gives 6 and returns false.
    /// </summary>
    private static bool IsVersionCurrent(gh_eval_awk item, gh_eval_a3x state)
    {
        if (item.Version + 1 == state.FileVersion)
            return true;
        return item.Version + 1 < state.FileVersion;
    }

    /// <summary>
    /// Returns null for any object that is not one of the three matched types; the null-forgiving
    /// operator only silences the nullable warning.
    /// </summary>
    private static object GetPath(object item) => item switch
    {
        gh_eval_awk change => change.Path,
        gh_eval_a3x state => state.Path,
        gh_eval_a3u deletion => deletion.Path,
        _ => null!,
    };

    /// <summary>
    /// Faults the completion source with the given exception through CompleteSource.
    /// </summary>
    private void FailChange(gh_eval_a4e<gh_eval_a3n> change, Exception exception, TaskCompletionSource completion)
    {
        CompleteSource(completion, exception);
    }

    /// <summary>
    /// A non-null exception goes to the two-argument gh_eval_wr.eval_a overload. Otherwise the
    /// one-argument overload is used.
    /// </summary>
    private void CompleteSource(TaskCompletionSource completion, Exception? exception = null)
    {
        if (exception != null)
        {
            gh_eval_wr.eval_a(completion, exception);
            return;
        }

        gh_eval_wr.eval_a(completion);
    }

    /// <summary>
    /// The delay is fixed at ten seconds and ignores all inputs.
    /// </summary>
    private static TimeSpan GetUpdateDelay()
    {
        return TimeSpan.FromSeconds(10.0);
    }

    private async Task UpdateAfterDelayAsync(CancellationToken cancellationToken, gh_eval_a4x intent, IServiceScope scope, gh_eval_asp pipeline)
    {
        // Cancellation during the delay is swallowed, so the lock recording and pipeline
        // completion below still run for a cancelled token.
        try { await Task.Delay(GetUpdateDelay(), cancellationToken); } catch (OperationCanceledException) { }
        // The update step is attempted only if the token is not cancelled and pipeline.eval_c is
        // false.
        if (!cancellationToken.IsCancellationRequested && !pipeline.eval_c)
        {
            try
            {
                gh_eval_a35 check = new gh_eval_a35();
                // If the check passes, the update runs through gh_eval_a3p and a notification
                // follows through gh_eval_as6. Both are resolved from the scope passed in, not
                // from this instance's scope.
                if (await check.eval_a(intent.eval_a, gh_eval_as0.NoFileSystemCheck))
                {
                    intent.eval_a.eval_l().eval_o();
                    gh_eval_a3p updater = scope.ServiceProvider.GetRequiredService<gh_eval_a3p>();
                    await updater.eval_a(pipeline, check).ConfigureAwait(false);
                    gh_eval_as6 notifier = scope.ServiceProvider.GetRequiredService<gh_eval_as6>();
                    await notifier.eval_a().ConfigureAwait(false);
                }
                else
                {
                    intent.eval_a.eval_l().eval_p();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so a failed update still reaches the completion steps
                // below.
                _logger.LogError(ex, "Error updating " + intent.eval_a.eval_l().eval_p().FileSystemId);
            }
        }

        // Runs on every path, whether the update ran, failed or was skipped.
        pipeline.eval_c();
        // Ownership is recorded only when the intent holds a Lock. A Shared lock maps to
        // gh_eval_ae.eval_m and any other mode to gh_eval_ae.eval_l. The owner is tied to the
        // pipeline's NHibernate session id.
        if (intent.eval_b is Lock heldLock)
        {
            LockOwner owner = gh_eval_av3.eval_a(intent.eval_a.eval_l().eval_m(), intent.eval_a.eval_l().eval_h(), null, null, "18", pipeline.eval_b(gh_eval_oe.eval_c).Id, null, intent.eval_a.eval_l().eval_p().FileSystemId);
            byte lockLevel = heldLock.eval_c == LockMode.Shared ? gh_eval_ae.eval_m : gh_eval_ae.eval_l;
            owner.eval_c = pipeline.NHibernateSessionId;
            owner.eval_i = lockLevel;
        }

        // CancellationToken.None keeps the final pipeline step from being cut short by the token
        // that may already be cancelled.
        await pipeline.eval_a(CancellationToken.None);
        intent.eval_a.eval_l().eval_t();
    }

    private static async Task RunFlushAsync(gh_eval_asp pipeline, gh_eval_a3h session)
    {
        // The flush runs on the thread pool, and the resulting task is handed to pipeline.eval_f
        // rather than awaited on its own.
        await pipeline.eval_f(Task.Run(() => { FlushAndComplete(session, pipeline); }));
    }

    private static void FlushAndComplete(gh_eval_a3h session, gh_eval_asp pipeline)
    {
        // With NHibernate FlushMode.Manual the session no longer flushes on its own. The mode is
        // set before pipeline.eval_g receives the session.
        session.eval_e(FlushMode.Manual);
        pipeline.eval_g(session);
    }

    private void WarnIfTooManyChanges(IList<gh_eval_a4y> changes, gh_eval_a3n change)
    {
        // Only logs and does not stop processing. A count of 1000 logs nothing, while 1001 logs an
        // error.
        if (changes.Count > 1000)
        {
            _logger.LogError("IllegalChangeStateTooManyChangeAction TooManyChanges Count: {Count} Path: {Path}, ChangeType: {ChangeType}, NewPath : {NewPath}",
                changes.Count, change.h, change.eval_g, change.eval_k);
        }
    }

    private gh_eval_asq<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>, gh_eval_a3s> CreateQueue(gh_eval_be4 fileSystem)
    {
        gh_eval_v0 environment = gh_eval_v1.eval_f();
        // 128L * 1024 * 1024 evaluates to 134,217,728; the long literal keeps the multiplication
        // in 64-bit arithmetic. HandleQueuedItemAsync becomes the per-item handler.
        return this.eval_a<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>>(new gh_eval_ast(environment.eval_c(), 500000, 128L * 1024 * 1024, TimeSpan.FromSeconds(60)), this.HandleQueuedItemAsync, this._queueSettings, fileSystem, this._scopeFactory);
    }

    private async Task ProcessChangesAsync(gh_eval_a3h session, gh_eval_asp pipeline, IList<gh_eval_a4y> changes)
    {
        // The batch object pairs the session with a task started up front. That task is awaited
        // only at the end and is left unawaited when the method returns early.
        var lastItemBeforeCompletionCheck = new gh_eval_a34(){
            eval_c = eval_a(session, pipeline, _context.eval_a(), gh_eval_ary.eval_c),
            eval_a = session
        };
        foreach (var change in changes)
        {
            var source = change.eval_a;
            // Fresh lists for each change keep results from one change out of the next.
            List<gh_eval_a3s> intentFiles = new List<gh_eval_a3s>();
            List<(gh_eval_axl corpusField, List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>> extractedData)>
                groupByFieldAndMimeType = new();
            lastItemBeforeCompletionCheck.eval_a.eval_l().eval_q();
            // A gh_eval_a3r with the gh_eval_av0.eval_a bit set is skipped unless its eval_b is a
            // gh_eval_awj whose eval_h also has the gh_eval_awc.eval_a bit.
            if (change.eval_a is gh_eval_a3r aChange && (aChange.eval_d & gh_eval_av0.eval_a) > 0)
            {
                if (change.eval_b is not gh_eval_awj addHelper ||
                    (addHelper.eval_h & gh_eval_awc.eval_a) <= 0)
                {
                    continue;
                }

                _context.eval_f(
                    $"Change Deletion Lock Applies for :{change.eval_a.Path} it is requested as {change.eval_b.ToText()}, DeleteLock()");
            }

            // change.eval_d decides whether the eval_r() result is passed as the second argument
            // or the eval_a() result as the third. The other argument is null.
            if (change.eval_d)
            {
                eval_a(lastItemBeforeCompletionCheck, change!.eval_a.eval_l().eval_r(), null, change.eval_f, intentFiles,
                    gh_eval_awc.eval_a, gh_eval_ary.eval_c);
            }
            else
            {
                eval_a(lastItemBeforeCompletionCheck, null, change!.eval_a.eval_l().eval_a(), change.eval_f, intentFiles,
                    gh_eval_awc.eval_a, gh_eval_ary.eval_c);
            }

            // A differing session object means the batch moved to another session, so processing
            // of the whole list stops here.
            if (lastItemBeforeCompletionCheck.eval_a.eval_l() != session)
                return;
            var corpusTasks = new gh_eval_ax0(gh_eval_az8.eval_a(source, _context, intentFiles, groupByFieldAndMimeType, change.eval_c,
                _context.eval_a().eval_c()));
            foreach (var pipelineTask in corpusTasks.eval_a)
            {
                lastItemBeforeCompletionCheck.eval_a.eval_l().eval_o();
                // Under FlushMode.Always, eval_b is awaited first and the session is checked
                // again. A gh_eval_a3u with a non-empty eval_n then takes the suspend path instead
                // of awaiting eval_a. Other flush modes only await eval_a.
                if (session.eval_h == FlushMode.Always)
                {
                    await pipelineTask.eval_b;
                    if (lastItemBeforeCompletionCheck.eval_a.eval_l() != session)
                        return;
                    if (change.eval_a is gh_eval_a3u aDel && !string.IsNullOrEmpty(aDel.eval_n))
                    {
                        lastItemBeforeCompletionCheck.eval_a.eval_l().eval_u();
                        _context.eval_f(
                            $"Changed Skipped for :{aDel.Path} it is requested as {change.eval_b.ToText()}, EvalAssertLock() and FilePath is in use in task: {lastItemBeforeCompletionCheck.eval_a.eval_l().eval_t().Task.Id}");
                        suspendLock(aDel, aDel.eval_n);
                    }
                    else
                        await pipelineTask.eval_a;
                }
                else
                    await pipelineTask.eval_a;

                lastItemBeforeCompletionCheck.eval_a.eval_l().eval_p();
                if (lastItemBeforeCompletionCheck.eval_a.eval_l() != session)
                    return;
            }

            // Logs and returns without touching the session when eval_q does not yield a
            // gh_eval_a3t.
            void suspendLock(gh_eval_a3u item, string useFilePath)
            {
                if (lastItemBeforeCompletionCheck.eval_a.eval_l().eval_q(item) is not gh_eval_a3t lpCtx)
                {
                    _context.eval_f($"Change Lock Suspend Skipped, AssertLock failed not locked: {item.Path} lock requested as {(change.eval_b).ToText()}");
                    return;
                }

                // session.eval_j(false) and lpCtx.eval_a() run before the counter increment and
                // the blocking waits that follow.
                session.eval_j(false);
                lpCtx.eval_a();
                ++item.eval_f();
                _context.eval_f($"Change Lock Suspended for: {lastItemBeforeCompletionCheck.eval_a.eval_l().eval_w()} Tid {lpCtx.Task.Id}, firstPath: {lastItemBeforeCompletionCheck.eval_a.Path} InUse Tid {lastItemBeforeCompletionCheck.eval_a.eval_l().eval_t().Task.Id} Path: {useFilePath}");
                // Blocks the calling thread until lpCtx.Task finishes. Then, for each subtask,
                // eval_b and then eval_a are waited on in order.
                lpCtx.Task.Wait();
                var corpusTasks2 = new gh_eval_ax0(gh_eval_az8.eval_a(lpCtx.Task.Id, _context, lpCtx.SubtaskChanges.ToArray(), lpCtx.ExtractLazy.ToArray(), -1, _context.eval_a().eval_c()));
                foreach (var pipelineTask in corpusTasks2.eval_a)
                {
                    pipelineTask.eval_b.Wait();
                    pipelineTask.eval_a.Wait();
                }
                // eval_u is called only when the batch's current Item is this same item.
                if (lastItemBeforeCompletionCheck.eval_a.Item == item)
                    lastItemBeforeCompletionCheck.eval_a.eval_l().eval_u();
            }
        }

        // Skips the await when eval_c.eval_b is already true.
        if (!lastItemBeforeCompletionCheck.eval_c.eval_b)
            await lastItemBeforeCompletionCheck.eval_c;
    }

    /// <summary>
    /// A null item is ignored. When gh_eval_a3p.eval_a(batch) is false, the item is grouped under
    /// the field from eval_a(). Otherwise it is queued for direct processing with a field from
    /// eval_r() or the resolver.
    /// </summary>
    private void CollectItem(gh_eval_a34 batch, List<gh_eval_a3j> items, List<(gh_eval_axl corpusField, List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>> extractedData)> groupByFieldAndMimeType)
    {
        gh_eval_awk item = batch.a;
        if (item is null)
            return;
        if (!gh_eval_a3p.eval_a(batch))
        {
            gh_eval_axl corpusField = batch.eval_a.eval_l().eval_a();
            if (corpusField == null)
                return;
            // Lookup uses ==, so an empty list gets a new entry appended and index becomes Count -
            // 1, which is 0.
            int index = groupByFieldAndMimeType.FindIndex(entry => entry.corpusField == corpusField);
            if (index < 0)
            {
                groupByFieldAndMimeType.Add((corpusField, new List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>>()));
                index = groupByFieldAndMimeType.Count - 1;
            }

            groupByFieldAndMimeType[index].extractedData.Add(this.CreateExtractedItem(batch, item, corpusField, gh_eval_ary.eval_b));
            return;
        }

        gh_eval_axl field;
        field = batch.eval_a.eval_l().eval_r();
        if (field == null)
        {
            // Falls back to resolving by path. If both lookups give null, the item is dropped.
            field = this._fieldResolver.eval_a(item.Path, false);
        }

        if (field == null)
            return;
        items.Add(new gh_eval_a3j() { eval_a = item, eval_b = field, eval_c = batch });
    }

    private gh_eval_ar3<gh_eval_awk, gh_eval_ar2> CreateExtractedItem(gh_eval_a34 batch, gh_eval_awk item, gh_eval_axl corpusField,
        gh_eval_ary stage)
    {
        var extractedFile = new gh_eval_ar3<gh_eval_awk, gh_eval_ar2>()
        {
            eval_a = item, eval_b = corpusField,
            eval_c = gh_eval_av3.eval_a<gh_eval_oo>(item, corpusField.IndexingOptions, corpusField.Id, new gh_eval_h0()), eval_d = this._mimeResolver.eval_a(item),
            e = stage
        };
        var extractedData = new gh_eval_ar2();
        // The batch is attached to the extracted data so the extraction entry carries its
        // originating batch.
        extractedData.eval_b(batch);
        extractedFile.eval_f = extractedData;
        return extractedFile;
    }

    /// <summary>
    /// Uses the same filter as ProcessChangesAsync but passes the session directly with
    /// gh_eval_awc.eval_b and gh_eval_ary.eval_b, and makes no session-change checks.
    /// </summary>
    private async Task ProcessRecentAsync(gh_eval_a3h session, List<gh_eval_a3j> items)
    {
        foreach (var recent in items)
        {
            gh_eval_awk source = recent.eval_a;
            var changeChangeFileSystems = new List<gh_eval_a3s>();
            List<(gh_eval_axl corpusField, List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>> extractedData)> groupByFieldAndMimeType = new();
            if (recent.eval_a is gh_eval_a3r datChange && (datChange.eval_d & gh_eval_av0.eval_a) > 0)
            {
                if (recent.eval_b is not gh_eval_awj addHelper ||
                    (addHelper.eval_h & gh_eval_awc.eval_a) <= 0)
                {
                    continue;
                }

                this._context.eval_f(
                    $"Change Deletion Lock Applies for :{recent.eval_a.Path} it is requested as {recent.eval_b.ToText()}, eval_i()");
            }

            if (recent.eval_d)
            {
                eval_a(session, recent.eval_a.eval_l().eval_r(), null, recent.eval_f, changeChangeFileSystems,
                    gh_eval_awc.eval_b, gh_eval_ary.eval_b);
            }
            else
            {
                eval_a(session, null, recent.eval_a.eval_l().eval_a(), recent.eval_f, changeChangeFileSystems,
                    gh_eval_awc.eval_b, gh_eval_ary.eval_b);
            }

            var result = new gh_eval_ax0(
                gh_eval_az8.eval_a(source, this._context, changeChangeFileSystems, groupByFieldAndMimeType, recent.eval_c,
                    this._context.eval_a().eval_c()));
            foreach (var si in result.eval_a)
            {
                // The test does not depend on si. For a gh_eval_a3u with a non-empty eval_n, every
                // task in the result is logged and left unawaited.
                if (recent.eval_a != null && recent.eval_a is gh_eval_a3u cDel &&
                    !string.IsNullOrEmpty(cDel.eval_n))
                {
                    this._context.eval_f(
                        $"Changed Skipped for :{recent.eval_a.Path} it is requested as {recent.eval_b.ToText()}, eval_i() and {cDel.eval_n}");
                    continue;
                }

                await si.eval_a;
            }
        }
    }
}
