/*
 * Builds the parts of a filesystem indexing run: a pool of workers, a bounded pipeline sized from
 * that pool, and a completion step. CreateWorkerPool resolves index storage once per request and
 * hands it to every worker the pool builds through CreateWorker. Each worker gets its own service
 * scope and an index location chosen by its partition. CompleteAsync awaits a flush of the
 * pipeline's workers and then packages a snapshot of the session root with the session statistics.
 */
using System;
using System.Threading.Channels;
using System.Threading.Tasks;
using Lucene.Net.Analysis;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.FileSystem.Helpers;

internal class IndexingPipelineHelper
{
    public const bool IsEnabled = true;

    public static IndexingWorkerPool<IndexingWorker> CreateWorkerPool(
        FilesystemIndexingRequest request,
        IndexingWorkerSettings settings,
        IndexStorageProvider storageProvider,
        IIndexingScopeFactory scopeFactory)
    {
        // Storage is resolved once here and captured by the factory lambda, so every worker shares
        // it and differs only in the context it receives.
        var storage = storageProvider.GetStorage(request);
        return CreateWorkerPool<IndexingWorker>(settings, context => CreateWorker(request, scopeFactory, storage, context));
    }

    public static IndexingPipeline<TItem, TWorker> CreatePipeline<TItem, TWorker>(
        IIndexingProgress progress,
        IndexingWorkerPool<TWorker> pool,
        Action<PipelineEvent<TItem>>? configure = null)
        where TWorker : IPipelineWorker
    {
        // Channel capacity is twice the worker count; for example, 4 workers give a capacity of 8.
        // With Wait as the full mode, a writer waits for space instead of dropping items.
        var options = new PipelineChannelOptions(pool.GetWorkerCount() * 2)
        {
            FullMode = BoundedChannelFullMode.Wait,
            SingleReader = true,
            SingleWriter = true,
        };
        return new IndexingPipeline<TItem, TWorker>(options, pool, progress, pool.GetCompletion(), configure);
    }

    public static bool IsSlowStorage(FilesystemIndexingRequest request)
    {
        // A network path counts as slow storage without checking the volume; only a non-network
        // path falls through to the removable-volume test.
        if (DriveHelper.IsNetworkPath(request.Directory))
        {
            return true;
        }
        return DriveHelper.IsRemovableVolume(request.Volume);
    }

    public static IndexingWorkerPool<TWorker> CreateWorkerPool<TWorker>(
        IndexingWorkerSettings settings,
        Func<WorkerContext, TWorker> factory)
        where TWorker : IIndexingWorker
    {
        return new IndexingWorkerPool<TWorker>(settings.Name, CreateBatchingOptions(settings), factory);
    }

    public static Analyzer CreateAnalyzer(
        FilesystemIndexingRequest request,
        IndexingService indexingService,
        AnalyzerSettings analyzerSettings)
    {
        return indexingService.CreateAnalyzer(request.IndexingOptions, analyzerSettings);
    }

    public static async Task<IndexingRunResult> CompleteAsync<TItem>(
        IndexingSession<FilesystemRoot> session,
        IndexingPipeline<TItem, IndexingWorker> pipeline,
        IndexingService indexingService,
        WorkerFlushHandler<IndexingWorker>[] flushHandlers)
    {
        // The flush is awaited first, so the result below is built only after the flush call
        // finishes.
        await WorkerFlushCoordinator.FlushAsync<IndexingWorker>(
            pipeline.GetWorkers(),
            indexingService.GetFlushScheduler(),
            new OperationKey("ThrottleFlush"),
            flushHandlers,
            true);
        return new IndexingRunResult(CreateSnapshot(session.GetRoot()), session.GetRoot(), session.Statistics);
    }

    public static FilesystemRootSnapshot CreateSnapshot(FilesystemRoot root)
    {
        // The snapshot keeps the root's setup time and is stamped with the current UTC time at the
        // moment of the call.
        return new FilesystemRootSnapshot(root.Id, root.Path, root.SetupAtUtc, DateTime.UtcNow);
    }

    public static BatchingOptions CreateBatchingOptions(IndexingWorkerSettings settings)
    {
        return new BatchingOptions(settings.BatchSize, settings.FlushInterval);
    }

    internal static IndexingWorker CreateWorker(
        FilesystemIndexingRequest request,
        IIndexingScopeFactory scopeFactory,
        IndexStorage storage,
        WorkerContext context)
    {
        // The worker's index location combines the shared storage root with this worker's
        // partition, so workers in different partitions get different locations.
        var location = IndexLocation.Create(storage.RootPath, context.GetPartition());
        // A new scope is created for each worker and passed to its constructor, and the search
        // service is resolved from that same scope.
        IServiceScope scope = scopeFactory.CreateScope();
        var searchService = ServiceScopeResolver.Resolve<IndexSearchService>(scope);
        return new IndexingWorker(new WorkerIdentity(context.GetName()), location, storage, location.Directory, scope, searchService);
    }
}
