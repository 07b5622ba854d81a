/*
 * Indexes every file of one source directory in a single pass. HandleAsync checks the current task
 * and the stored index state, then enumerates files in chunks and drops those the skip predicate
 * rejects. The remaining files are grouped into batches and sent through a worker pipeline, whose
 * per-item handler resolves each file, runs the external batch handlers and writes a Lucene
 * document. After each batch, items left over are passed back to the batch handlers, batch sizes
 * may change, and the index is committed if 30 minutes have passed since the last commit. The
 * session, the index and the stored state are completed in that order, and Dispose releases the DI
 * scope and the handler group created in the constructor.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.Diagnostics;
using VeltaZa.Indexing.Contracts;

namespace Study.Backend.FileSystem.SearchEngine.Indexing.Setup;

internal partial class FileSystemIndexSetupBatchRunner : IDisposable
{
    private readonly FileSystemIndexSetupSourceRepository _sourceRepo;
    private readonly FileEntityResourceFactory _fileEntityResourceFactory;
    private readonly IAppConcurrentManager _appConcurrentManager;
    private readonly FileSystemIndexingDbWorkspace _dbWorkspace;
    private readonly SourceDirEntity _sourceDir;
    private readonly FileIndexState _indexStateOld;
    private readonly IIndexTaskAccessor _taskAccessor;
    private PerfConfiguration _perfConfiguration;
    private readonly IndexProgressScope _progressScope;
    private readonly IndexProgressScope _batchProgressScope;
    private readonly FileSystemIndexStateStore _indexStateStore;
    private readonly ILogger _logger;
    private readonly PerfConfigurationManager _perfConfig;
    private readonly LuceneFileIndex _index;
    private IndexerIoScheduler _indexerIoScheduler;
    private FileSystemIndexEventEmitter _eventEmitter;
    private readonly IServiceScope _scope;
    private readonly BatchHandlerGroup<FileEntity, FileItemState> _batchHandlers;
    private readonly FileSystemFileProcessingConnector _processingConnector;
    private readonly IDeviceInfoProvider _deviceInfoProvider;
    private readonly BatchSizeLimits _batchSizeLimits;
    public const bool ShowProgress = true;
    private IIocResolver _iocResolver;
    readonly IFileEntityPropertyBag _properties;
    private readonly IndexTask _task;
    /// <summary>
    /// One packing strategy serves the whole runner; CreateBatchItem calls TryPack on it for each
    /// file.
    /// </summary>
    private readonly FilePackingStrategy _packingStrategy = new FilePackingStrategy();

    public FileSystemIndexSetupBatchRunner(
        FileSystemIndexSetupSourceRepository sourceRepo,
        LuceneFileIndex index,
        IndexerIoScheduler indexerIoScheduler,
        PerfConfigurationManager perfConfigurationManager,
        FileEntityResourceFactory fileEntityResourceFactory,
        IAppConcurrentManager appConcurrentManager,
        FileSystemIndexStateStore indexStateStore,
        PerfConfigurationManager perfConfig,
        IFileEntityPropertyBag properties,
        IStatelessSession session,
        FileSystemIndexEventEmitter eventEmitter,
        FileSystemFileProcessingConnector processingConnector,
        SourceDirEntity sourceDir,
        FileIndexState indexStateOld,
        IIndexTaskAccessor taskAccessor,
        ILogger logger,
        IIocResolver iocResolver,
        IDeviceInfoProvider deviceInfoProvider,
        BatchSizeLimits batchSizeLimits)
    {
        _sourceRepo = sourceRepo;
        _index = index;
        _appConcurrentManager = appConcurrentManager;
        _sourceDir = sourceDir;
        _indexStateOld = indexStateOld;
        _eventEmitter = eventEmitter;
        _taskAccessor = taskAccessor;
        // The task captured here is the one given to the session, the pipeline and progress
        // reports; the public HandleAsync reads the accessor again for its own cancellation and
        // guard checks.
        _task = _taskAccessor.GetCurrent();
        _indexStateStore = indexStateStore;
        _logger = logger;
        _iocResolver = iocResolver;
        _indexerIoScheduler = indexerIoScheduler;
        _perfConfig = perfConfig;
        _properties = properties;
        _processingConnector = processingConnector;
        _deviceInfoProvider = deviceInfoProvider;
        _batchSizeLimits = batchSizeLimits;
        _fileEntityResourceFactory = fileEntityResourceFactory;
        _perfConfiguration = perfConfigurationManager.GetConfiguration();
        _dbWorkspace = FileSystemIndexingDbWorkspaceFactory.Create(session);
        _progressScope = new IndexProgressScope(sourceDir.Id);
        _batchProgressScope = new IndexProgressScope(sourceDir.Id);
        // The batch handlers are resolved from this scope's provider, so they share the runner's
        // lifetime; Dispose releases the handlers before the scope.
        _scope = iocResolver.CreateScope();
        _batchHandlers = BatchHandlerGroup<FileEntity, FileItemState>.Create(
            ResolveContexts.ForSource(sourceDir),
            _scope.ServiceProvider.GetServices<IBatchHandler<FileEntity>>().ToArray(),
            _logger,
            new BatchHandlerProgressReporter(eventEmitter, _task, sourceDir.Id));
        // Runs after every field is set; an exception here aborts construction.
        IndexPipelineFactory.Validate(sourceDir);
    }

    /// <summary>
    /// Handler the pipeline runs for each item. It resolves the file into the item's document, runs
    /// the batch handlers, builds a Lucene document with source fields and the handlers' metadata,
    /// and adds it to the worker's writer keyed by the index id term. A batch handler failure is
    /// held back until the document has been written and the item added to context.Completed, so a
    /// failing file is still indexed before FileHandleException is thrown.
    /// </summary>
    private async Task HandleItemAsync(
        BatchItem<FileEntity, FileItemState> item, FileWorkerContext context, CancellationToken cancellationToken)
    {
        var file = item.File;
        // A missing file stops the item at once, before any scope, trace or document work.
        if (file == null)
        {
            throw new ArgumentNullException(nameof(file));
        }

        // Disposed when the method leaves, whether it returns or throws.
        using var scope = FileHandleScopeFactory.Create(item.Source, file);
        scope.Logger = _logger;
        var sw = Stopwatch.GetTimestamp();
        var trace = new FileHandleTrace(file, scope, sw);
        // The trace is stored again after each stage change so the context always holds the latest
        // stage; if ResolveAsync throws, the context keeps the initial stage and nothing is
        // written.
        context.Trace = trace;
        var document = item.Document;
        await context.Resolver.ResolveAsync<IIndexableFile>(file, scope, document);
        trace.Stage = FileHandleStage.Resolved;
        context.Trace = trace;
        // Metadata the batch handlers collect on this artifact is copied into the Lucene document
        // below.
        var artifact = ResolveContexts.ToArtifact(document);
        Exception? error = null;
        // Only the external handlers are guarded; failures in resolve, document building or
        // writing propagate directly.
        try
        {
            await _batchHandlers.HandleAsync(
                item,
                ResolveContexts.ForScope(scope, item.Source),
                artifact,
                new ExternalHandleOptions(context.GetOperationContext()));
        }
        catch (Exception ex)
        {
            error = ex;
        }

        var indexDocument = LuceneDocumentBuilder.Build<IIndexableFile>(document, SourceFields.Create(item.Source), context.Index.Schema);
        MetadataFields.Append(artifact.Metadata, indexDocument.Fields);
        context.Writer.Add(indexDocument, context.Index.IdTerm);
        trace.Stage = FileHandleStage.Indexed;
        context.Trace = trace;
        context.Completed.Add(item);
        if (error != null)
        {
            // LastError keeps the raw exception on the worker context, while the thrown exception
            // wraps it with the file.
            context.LastError = error;
            throw new FileHandleException(file, "failed external handle " + error.Message, error);
        }
    }

    /// <summary>
    /// Returns null when the stored state is already Completed, and otherwise a Completed result
    /// whose progress is the done plus ignored count.
    /// </summary>
    public async Task<IndexSetupResult?> HandleAsync()
    {
        var task = _taskAccessor.GetCurrent();
        task.ThrowIfCanceled();
        // A failed guard is raised as its exception before any state is read or changed.
        var guard = TaskGuard.Check(task);
        if (guard.IsFailed())
        {
            throw guard.ToException();
        }

        var sourceDirEntity = _sourceDir;
        // The total count is refreshed before the completion check; the assertion requires the
        // store to return the same state record that was passed in.
        var initialIndexState = await _indexStateStore.UpdateTotalCountAsync(sourceDirEntity, _indexStateOld);
        Assertion.Assert(initialIndexState.Id == _indexStateOld.Id);
        if (initialIndexState != null && initialIndexState.Status == IndexStatus.Completed)
        {
            _logger.LogWarning("SourceIndexSetupAlreadyCompleted '{SourceDirectory}'", sourceDirEntity.Directory);
            return null;
        }

        task.UpdateStatus("Start indexing...", null, _progressScope, false);
        // The same predicate drives enumeration setup and per-file skipping in the batch loop.
        var skipPredicate = await SkipFailMaxAttemptPredicateLoader.LoadAsync(sourceDirEntity, _dbWorkspace);
        long stopwatch = Stopwatch.GetTimestamp();
        using var enumerator = await CreateFileEnumeratorAsync(sourceDirEntity, initialIndexState, skipPredicate);
        LogPhaseIfSlow("create file system enumerator", sourceDirEntity.Id, 0, 0, stopwatch);
        // Only the final state is used; for example 90 done and 10 ignored give a progress of 100.
        var (state, _, _) = await HandleAsync(sourceDirEntity, initialIndexState, enumerator, skipPredicate);
        var itemDone = state.DoneCount + state.IgnoreCount;
        // Complete is called after all batches are handled, before the using declaration disposes
        // the enumerator.
        enumerator.Complete();
        return new IndexSetupResult(new IndexSetupProgress(itemDone), IndexSetupResultKind.Completed);
    }

    /// <summary>
    /// Runs the batch loop and returns the final state with the counts of submitted and skipped
    /// files.
    /// </summary>
    private async Task<(FileIndexState, int, int)> HandleAsync(
        SourceDirEntity sourceDirEntity,
        FileIndexState indexStateOld,
        FileSystemContentEnumerator enumerator,
        SkipFailMaxAttemptPredicate skipPredicate)
    {
        // BeginAsync yields the state the session starts from.
        var initialState = await _indexStateStore.BeginAsync(sourceDirEntity, indexStateOld);
        // The calculator is kept and handed to the session, which may produce new options; the
        // loop detects them through BatchSizeOptions.HasChanged.
        var batchSizeCalculator = new BatchSizeCalculator(sourceDirEntity, _perfConfig, _deviceInfoProvider, _batchSizeLimits);
        var batchOptions = batchSizeCalculator.Calculate();
        var device = _deviceInfoProvider.GetCurrent();
        _logger.LogInformation(
            "[BatchSize] WorkerCount: {WorkerCount}, DocumentSize: {DocumentSize}, FlushPeriod: {FlushPeriod}, MemorySize(GB): {AvailableMemorySize}/{TotalMemorySizeGb}",
            batchOptions.WorkerCount,
            batchOptions.DocumentSize,
            batchOptions.FlushPeriod,
            device.AvailableMemorySize.GigaBytes,
            device.TotalMemorySize.GigaBytes);

        // Filled by the pipeline's onBatch callback and handed to the session.
        var completedBatches = new BlockingCollection<WorkBatch<BatchItem<FileEntity, FileItemState>>>();
        var pipeline = await CreatePipelineAsync(sourceDirEntity, batchOptions, p => completedBatches.Add(p));
        var session = new FileSystemIndexSetupSession(
            sourceDirEntity,
            pipeline,
            initialState,
            batchOptions,
            _logger,
            _task,
            _index,
            completedBatches,
            _appConcurrentManager,
            _eventEmitter,
            batchSizeCalculator,
            new IndexCommitScheduler(_index),
            new IndexStateWriter(sourceDirEntity, _indexStateStore),
            _processingConnector);
        // Must run before GetBatchNumber is read for the first batcher.
        session.Initialize();
        var lastCommit = Stopwatch.GetTimestamp();
        var indexed = 0;
        var ignored = 0;
        var options = batchOptions;
        // Batch numbers continue after the session's current one; if the session reports 4, the
        // first new batch is 5.
        var batcher = new FileBatcher<FileEntity, FileItemState>(sourceDirEntity, options, session.GetBatchNumber() + 1, 0);

        while (true)
        {
            var enumerateStart = Stopwatch.GetTimestamp();
            // The chunk size scales with workers, for example 8 workers ask for 800 files per
            // call; the task's token cancels the wait.
            var files = await enumerator.NextAsync(options.WorkerCount * 100, _task.GetCancellationToken());
            var enumerateMs = (long)Stopwatch.GetElapsedTime(enumerateStart).TotalMilliseconds;
            // A null or empty chunk is the only way the loop ends.
            if (files == null || files.Count <= 0)
            {
                break;
            }

            if (IndexLogging.ShouldLog(enumerateMs, 100000, _logger))
            {
                LogPhase("enumerate next files", sourceDirEntity.Id, 0, files.Count, enumerateMs);
            }

            _task.ThrowIfCanceled();
            var state = session.GetState();
            // The total is reloaded when it is zero or smaller than all processed counts, for
            // example total 1000 against 900 done plus 150 failed.
            if (state.TotalCount == 0
                || state.TotalCount < state.DoneCount + state.FailCount + state.ProcessingDoneCount + state.ProcessingFailCount)
            {
                state = await _indexStateStore.UpdateTotalCountAsync(sourceDirEntity, state);
                session.SetState(state);
            }

            for (var i = 0; i < files.Count; i++)
            {
                var file = files[i];
                // Skipped files never reach a batch; they raise IgnoreCount on the state read
                // above and the local ignored count.
                if (skipPredicate.IsSkipped(file))
                {
                    state.IgnoreCount++;
                    ignored++;
                    _logger.LogWarning("File '{Id}' '{Path}' in skip list, skipped", file.Id, file.Path);
                    continue;
                }

                // Add returns a full batch once one is ready and null while the current batch is
                // still filling.
                var batch = batcher.Add(CreateBatchItem(file, sourceDirEntity));
                if (batch == null)
                {
                    continue;
                }

                // The batch is disposed after handling, even when HandleBatchAsync throws.
                using (batch)
                {
                    await HandleBatchAsync(batch);
                }
            }
        }

        // Flush hands back the partly filled batch, if any, once enumeration ends.
        var lastBatch = batcher.Flush();
        if (lastBatch != null)
        {
            using (lastBatch)
            {
                await HandleBatchAsync(lastBatch);
            }
        }

        // Order matters: the session completes first, then the index is committed, then the stored
        // state is marked complete with the session's final state.
        await session.CompleteAsync(session.GetState());
        _eventEmitter.ReportProgress(_task, IndexingPhase.Finalizing, "优化索引...", _progressScope);
        await _index.CommitAsync(new IndexCommitReason("IndexingCompleted"), null);
        await _indexStateStore.CompleteAsync(sourceDirEntity, session.GetState());
        _eventEmitter.ReportProgress(_task, IndexingPhase.Finalizing, "索引完成", _progressScope);
        return (session.GetState(), indexed, ignored);

        // Local function capturing options, batcher, lastCommit and indexed, so reassigning them
        // here changes what the enclosing loop uses.
        async Task HandleBatchAsync(FileBatch<FileEntity, FileItemState> batch)
        {
            _eventEmitter.ReportProgress(
                _task,
                IndexingPhase.Preparing,
                $"准备索引批次数据...（第 {batch.GetBatchNumber()} 批，{batch.GetItems().Count} 项）",
                _progressScope);
            var publishStart = Stopwatch.GetTimestamp();
            var prepareStart = Stopwatch.GetTimestamp();
            await _batchHandlers.PrepareAsync(batch);
            LogPhaseIfSlow("prepare batch handlers", sourceDirEntity.Id, batch.GetBatchNumber(), batch.GetItems().Count, prepareStart);
            // Counts items as submitted before processing, so failed items are included.
            indexed += batch.GetItems().Count;
            // A null result skips the unfinished-item handling below.
            var result = await session.ProcessAsync(batch.GetItems(), session.GetState());
            if (result != null)
            {
                var flushStart = Stopwatch.GetTimestamp();
                await CompleteBatchAsync(batch, result, session);
                LogPhaseIfSlow("flush batch handlers", sourceDirEntity.Id, batch.GetBatchNumber(), batch.GetItems().Count, flushStart);
            }

            LogPhaseIfSlow("publish batch", sourceDirEntity.Id, batch.GetBatchNumber(), batch.GetItems().Count, publishStart);
            // When the session has changed its batch options, a new empty batcher is built that
            // continues numbering after the session's batch number.
            if (BatchSizeOptions.HasChanged(session.GetBatchOptions(), options))
            {
                options = session.GetBatchOptions();
                batcher = new FileBatcher<FileEntity, FileItemState>(sourceDirEntity, options, session.GetBatchNumber() + 1, 0);
            }

            // Both clocks must exceed 30 minutes, so a commit made elsewhere on the index also
            // postpones this one.
            if (Stopwatch.GetElapsedTime(lastCommit).TotalMinutes > 30
                && Stopwatch.GetElapsedTime(_index.GetLastCommitTimestamp()).TotalMinutes > 30)
            {
                _eventEmitter.ReportProgress(_task, IndexingPhase.Finalizing, "优化索引...", _progressScope);
                await _index.CommitAsync(new IndexCommitReason("BatchCompleted"), null);
                lastCommit = Stopwatch.GetTimestamp();
            }
        }
    }

    /// <summary>
    /// Measures from startTimestamp and logs only when IndexLogging.ShouldLog accepts the elapsed
    /// time against the 100000 ms threshold.
    /// </summary>
    private void LogPhaseIfSlow(string phase, string sourceId, int batchIndex, int itemCount, long startTimestamp)
    {
        var elapsedMs = (long)Stopwatch.GetElapsedTime(startTimestamp).TotalMilliseconds;
        if (IndexLogging.ShouldLog(elapsedMs, 100000, _logger))
        {
            LogPhase(phase, sourceId, batchIndex, itemCount, elapsedMs);
        }
    }

    private void LogPhase(string phase, string sourceId, int batchIndex, int itemCount, long elapsedMs)
    {
        // At 100000 ms or more the phase is logged as a warning, below that as information.
        var slow = elapsedMs >= 100000L;
        var elapsedSeconds = IndexLogging.ToSeconds(elapsedMs);
        var message = "Index setup {Phase} source {SourceId} batch {BatchIndex} itemCount {ItemCount} elapsed {ElapsedSeconds:0.0}s";
        if (slow)
        {
            _logger.LogWarning(message, phase, sourceId, batchIndex, itemCount, elapsedSeconds);
            return;
        }

        _logger.LogInformation(message, phase, sourceId, batchIndex, itemCount, elapsedSeconds);
    }

    /// <summary>
    /// Binds HandleItemAsync as the per-item handler together with this runner's scheduler, task
    /// and resolver.
    /// </summary>
    private Task<IndexPipeline<BatchItem<FileEntity, FileItemState>, FileWorkerContext>> CreatePipelineAsync(
        SourceDirEntity sourceDirEntity,
        BatchSizeOptions options,
        Action<WorkBatch<BatchItem<FileEntity, FileItemState>>>? onBatch = null)
    {
        return CreatePipelineAsync<BatchItem<FileEntity, FileItemState>>(
            sourceDirEntity, options, HandleItemAsync, _indexerIoScheduler, _task, _iocResolver, onBatch);
    }

    /// <summary>
    /// Always passes the batch, its completion flag and the unhandled items to the batch handlers;
    /// the session gets a report, with the number of failed work items, only when the handlers
    /// return results and some items were left unhandled.
    /// </summary>
    private async Task CompleteBatchAsync(
        FileBatch<FileEntity, FileItemState> batch,
        BatchOutcome<BatchItem<FileEntity, FileItemState>, FileWorkerContext> outcome,
        FileSystemIndexSetupSession session)
    {
        var unhandledItems = FindUnhandledItems(batch, outcome);
        var request = new UnfinishedBatchRequest<FileEntity, FileItemState>();
        request.Add(batch);
        request.Add(outcome.IsCompleted());
        request.Add(unhandledItems);
        var results = await _batchHandlers.HandleUnfinishedAsync(request);
        if (results == null || results.Count <= 0 || unhandledItems == null || unhandledItems.Length <= 0)
        {
            return;
        }

        var report = new UnfinishedBatchReport<FileEntity, FileItemState>();
        report.Add(batch);
        report.Add(unhandledItems);
        report.Add(results);
        report.Add(outcome.GetWorkItems().Count(w => w.GetStatus() == WorkItemStatus.Failed));
        session.ReportUnfinished(report);
    }

    /// <summary>
    /// Returns null when the outcome is not completed, an empty array when every item is found in a
    /// worker's completed items, and otherwise the rest; a batch of 5 with 3 completed yields 2.
    /// Matching uses BatchItem's own equality.
    /// </summary>
    private static BatchItem<FileEntity, FileItemState>[]? FindUnhandledItems(
        FileBatch<FileEntity, FileItemState> batch,
        BatchOutcome<BatchItem<FileEntity, FileItemState>, FileWorkerContext> outcome)
    {
        if (!outcome.IsCompleted())
        {
            return null;
        }

        var handledItems = outcome.GetWorkerResults().SelectMany(r => r.Context.CompletedItems).ToHashSet();
        var unhandledItems = batch.GetItems().Where(item => !handledItems.Contains(item)).ToArray();
        if (unhandledItems.Length == 0)
        {
            return Array.Empty<BatchItem<FileEntity, FileItemState>>();
        }

        return unhandledItems;
    }

    /// <summary>
    /// Each item starts Pending with a fresh state, a document built from the source's indexing
    /// options and whatever TryPack returns for the file.
    /// </summary>
    private BatchItem<FileEntity, FileItemState> CreateBatchItem(FileEntity file, SourceDirEntity sourceDirEntity)
    {
        return new BatchItem<FileEntity, FileItemState>
        {
            File = file,
            Source = sourceDirEntity,
            Document = IndexDocumentFactory.Create<IIndexableFile>(file, sourceDirEntity.IndexingOptions, sourceDirEntity.Id, new DocumentFieldSet(), null),
            PackedContent = _packingStrategy.TryPack(file),
            Status = BatchItemStatus.Pending,
            State = FileItemState.Create()
        };
    }

    /// <summary>
    /// Builds the worker pool, creates a pipeline cancelled through the task, and installs the
    /// handler before returning.
    /// </summary>
    private static async Task<IndexPipeline<TItem, FileWorkerContext>> CreatePipelineAsync<TItem>(
        SourceDirEntity sourceDirEntity,
        BatchSizeOptions options,
        Func<TItem, FileWorkerContext, CancellationToken, Task> handler,
        IndexerIoScheduler indexerIoScheduler,
        IndexTask task,
        IIocResolver iocResolver,
        Action<WorkBatch<TItem>>? onBatch)
    {
        var workers = IndexPipelineFactory.CreateWorkerPool(sourceDirEntity, options, indexerIoScheduler, iocResolver);
        var pipeline = IndexPipelineFactory.Create<TItem, FileWorkerContext>(IndexTask.GetCancellation(task), workers, onBatch);
        pipeline.SetHandler(handler);
        return pipeline;
    }

    /// <summary>
    /// Pages through files after lastId, 100 at a time, counting files already in the index until
    /// the first non-skipped file that is not. Pages a, b, c with a and b indexed and c missing
    /// give ResumePoint(2, b). A missing first file of a later page uses the previous page's last
    /// file. It returns null when the very first file is missing or when enumeration runs out.
    /// </summary>
    private static async Task<ResumePoint<FileEntity>?> FindResumePointAsync(
        string lastId,
        FileSystemContentEnumerator enumerator,
        LuceneFileIndex index,
        SkipFailMaxAttemptPredicate skipPredicate)
    {
        var indexedCount = 0;
        FileEntity? previousFile = null;
        while (true)
        {
            var files = await enumerator.NextAfterAsync(100, lastId, default);
            if (files == null || files.Count <= 0)
            {
                return null;
            }

            var idTerms = index.IdTerms;
            // One searcher lease per page, released before the next page is read.
            using (var lease = index.AcquireSearcher())
            {
                var searcher = lease.Value;
                for (var i = 0; i < files.Count; i++)
                {
                    var file = files[i];
                    if (skipPredicate.IsSkipped(file))
                    {
                        continue;
                    }

                    if (Numbers.IsNullOrZero(searcher.Count(idTerms.ToQuery(file.Id))))
                    {
                        // files[i - 1] is the previous entry of the page even when the skip
                        // predicate passed over it.
                        if (i != 0)
                        {
                            return new ResumePoint<FileEntity>(indexedCount, files[i - 1]);
                        }

                        if (previousFile != null)
                        {
                            return new ResumePoint<FileEntity>(indexedCount, previousFile);
                        }

                        return null;
                    }

                    indexedCount++;
                }
            }

            // The last file of the page becomes both the fallback resume file and the id the next
            // page starts after.
            previousFile = files[files.Count - 1];
            lastId = previousFile.Id;
        }
    }

    /// <summary>
    /// Handlers are disposed before the scope they were resolved from.
    /// </summary>
    public void Dispose()
    {
        _batchHandlers.Dispose();
        _scope.Dispose();
    }
}
