/*
 * Runs a startup repair pass over the sources in the SourcesState store and streams each
 * completion result to the caller as it is produced. RunAsync first resumes deletion of sources
 * pending deletion. For each active source it then begins a startup repair and asks the registered
 * checkers whether a full repair is needed. If none asks for one, it resumes any unfinished asset
 * or repository job under the repair's operation id. EvaluateRequiredAsync stops at the first
 * checker that gives a reason, and Dispose releases the stored store subscription once.
 */
using Microsoft.Extensions.Logging;
using Priravio.Redux;
using VeltaZa.Backend.FileSystem.Contracts.AppService;
using VeltaZa.Backend.FileSystem.Contracts.Repositories;
using VeltaZa.Backend.FileSystem.Contracts.Services;
using VeltaZa.Backend.Search.Contracts.AppService;
using VeltaZa.Core.Threading;
using VeltaZa.Backend.FileSystem.Contracts.Aggregates.SourceAgg.Entities.Side;

namespace VeltaZa.Backend.FileSystem.Internal.AppService;

internal class SourceStartupRepairAppService : ISourceStartupRepairAppService, IStartupInitializer, IDisposable
{
    private readonly IStore<SourcesState> _sourcesStore;
    private readonly ISourceAssetResolver _sourceAssetResolver;
    private readonly ISourceAppService _sourceAppService;
    private readonly ILogger _logger;
    /// <summary>
    /// Holds only the SourceCreatedAction subscription from InitializeAsync; Dispose releases this
    /// one.
    /// </summary>
    private IDisposable? _sourceCreatedSubscription;
    private ILazyService<ISourceAppService> _lazySourceAppService;
    private readonly ISourceRepository _sourceRepository;
    private readonly IEnumerable<ISourceStartupRepairExecutorChecker> _repairExecutorCheckers;
    private bool _disposed;

    public SourceStartupRepairAppService(
        IStore<SourcesState> sourcesStore,
        ISourceAssetResolver sourceAssetResolver,
        ISourceAppService sourceAppService,
        ILogger<SourceStartupRepairAppService> logger,
        ILazyService<ISourceAppService> lazySourceAppService,
        ISourceRepository sourceRepository,
        IEnumerable<ISourceStartupRepairExecutorChecker> repairExecutorCheckers)
    {
        _logger = logger;
        _sourcesStore = sourcesStore;
        _sourceAssetResolver = sourceAssetResolver;
        _sourceAppService = sourceAppService;
        _lazySourceAppService = lazySourceAppService;
        _sourceRepository = sourceRepository;
        _repairExecutorCheckers = repairExecutorCheckers;
    }

    public Task InitializeAsync(IStartupContext context)
    {
        _sourceCreatedSubscription = _sourcesStore.SubscribeToAction<SourceCreatedAction>(_ => { });
        _sourcesStore.SubscribeToAction<SourceDeletedAction>(_ => { });

        return Task.CompletedTask;
    }

    public async IAsyncEnumerable<SourceStartupRepairCompleted> RunAsync(
        IStartupContext context,
        SourceStartupRepairOptions options)
    {
        // The active list is read from the store state before any deletion is resumed, so it
        // reflects the sources as they were at the start of the pass.
        var activeSources = _sourcesStore.GetState().GetActiveSources();

        // when the host server starts, any sources left in Deleting resume their deletion.
        SourceApiModel[] sources = _sourcesStore.GetState().GetAllSources()
            .Where(SourceDeletionRules.IsPendingDeletion)
            .ToArray();
        if (sources.Length > 0)
        {
            _logger.LogWarning(
                "Startup found {SourceCount} removing sources that will resume deletion: {Directories}",
                sources.Length,
                string.Join(" | ", sources.Select(source => $"{source.Id}:{source.Directory}:{source.Status}")));

            foreach (SourceApiModel source in sources)
            {
                // Deletions are awaited one at a time, and each result is yielded before the next
                // source is deleted.
                yield return await _sourceAppService.DeleteSourceAsync(source, context, true);
            }
        }

        if (activeSources.Length > 0)
        {
            foreach (SourceApiModel source in activeSources)
            {
                // The operation id from this result is passed to RepairAsync and Resume, so their
                // results belong to the same startup repair.
                var repairStarted = _sourceAppService.BeginStartupRepair(source);
                yield return repairStarted;

                string? enqueueReason = await EvaluateRequiredAsync(source, context);
                // A null or empty reason means no checker asked for a repair, so the code goes on
                // to check for unfinished jobs.
                if (!string.IsNullOrEmpty(enqueueReason))
                {
                    var (first, second, third) = await _sourceAppService.RepairAsync(
                        source,
                        enqueueReason,
                        repairStarted.GetOperationId());
                    // A repair yields its three results in this order, and `continue` then skips
                    // job resumption for this source.
                    yield return first;
                    yield return second;
                    yield return third;
                    continue;
                }

                var assetJob = _sourceAssetResolver.GetLastJob(source);
                // Only an existing, unfinished job is resumed. The asset check and the repository
                // check are independent, so one source can yield two resume results.
                if (assetJob != null && !JobStatusHelper.IsFinished(assetJob.Status))
                {
                    yield return _sourceAppService.Resume(source, assetJob, repairStarted.GetOperationId());
                }

                var repositoryJob = _sourceRepository.GetLastJob(source);
                if (repositoryJob != null && !JobStatusHelper.IsFinished(repositoryJob.Status))
                {
                    yield return _sourceAppService.Resume(source, repositoryJob, repairStarted.GetOperationId());
                }
            }
        }
    }

    private async Task<string?> EvaluateRequiredAsync(SourceApiModel source, IStartupContext context)
    {
        // With no checker collection, no repair is requested and the source falls through to job
        // resumption.
        if (_repairExecutorCheckers == null)
        {
            _logger.LogDebug("Source startup repair checkers are not registered for {Directory}", source.Directory);
            return null;
        }

        // The checkers are copied to an array once, so the logged count matches the set that is
        // iterated.
        ISourceStartupRepairExecutorChecker[] checkers = _repairExecutorCheckers.ToArray();
        _logger.LogDebug(
            "Evaluating {CheckerCount} source startup repair checkers for {Directory}",
            checkers.Length,
            source.Directory);

        foreach (ISourceStartupRepairExecutorChecker checker in checkers)
        {
            // Checkers run in sequence in their enumeration order. If the second of three returns
            // a non-empty reason, the third is never evaluated.
            string? reason = await checker.EvaluateAsync(source, context);
            if (!string.IsNullOrEmpty(reason))
            {
                _logger.LogWarning("Source startup repair scheduled for {Directory}: {Reason}", source.Directory, reason);
                return reason;
            }
        }

        return null;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    private void Dispose(bool disposing)
    {
        // Makes repeated Dispose calls no-ops once the flag is set.
        if (Volatile.Read(ref _disposed))
        {
            return;
        }

        if (!disposing)
        {
            // On the non-disposing path nothing is released and the flag stays false.
            return;
        }

        _sourceCreatedSubscription?.Dispose();
        // The flag is set only after the subscription has been released.
        Volatile.Write(ref _disposed, true);
    }
}
