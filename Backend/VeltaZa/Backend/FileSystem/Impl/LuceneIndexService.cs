/*
 * Indexes the realtime providers of a job and then searches the refreshed index. Each realtime
 * provider's directory is walked on its own producer task, and every entry is written into a
 * preallocated Disruptor ring buffer slot and published. A pool of worker handlers consumes those
 * events, and all of them share one writer session for the index key. Once the producers finish,
 * the disruptor is shut down and a build-done request is queued. A forced change notification
 * follows, and only then does the search run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Disruptor;
using Disruptor.Dsl;
using Priravio.Collections.Pagination;
using Lucene.Net.Search;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing;
using VeltaZa.Core;
using SearchContext = VeltaZa.Backend.Search.Engine2.SearchContext;
namespace VeltaZa.Backend.FileSystem.Impl;

internal partial class LuceneIndexService : IndexServiceBase {

    private readonly EntryAdapter _entryAdapter;
    protected readonly IndexJobManager _jobManager;
    private readonly DirectoryWalker _walker;
    private readonly SearchRequestFactory _requestFactory;
    private IndexWriteCoordinator _coordinator;
    private IndexWriterManager _indexWriter;
    /// <summary>
    /// Set only after PrepareRealtimeIndexAsync completes, so a failed preparation is retried on
    /// the next call. It is a plain field with no locking around the check and the set.
    /// </summary>
    private bool _indexSynced;

    public LuceneIndexService(
        IFileSystem f,
        PathOptionProvider provider,
        IndexOptionProvider iOptions,
        ILazyService<IDriveInfoEnumService> env,
        EntryAdapter entryAdapter,
        IndexJobManager jobManager,
        DirectoryWalker walker,
        SearchRequestFactory requestFactory,
        Microsoft.Extensions.Logging.ILogger<LuceneIndexService> logger,
        IndexWriteCoordinator coordinator,
        IndexWriterManager indexWriter)
        : base(f, provider, iOptions, env, logger) {
        _entryAdapter = entryAdapter;
        _jobManager = jobManager;
        _walker = walker;
        _requestFactory = requestFactory;
        _coordinator = coordinator;
        _indexWriter = indexWriter;
    }

    private const string Realtime = "Realtime";

    public async Task<IndexJob> StartIndexJobAsync(IndexStartInfo startInfo) {
        return await _jobManager.StartJobAsync(startInfo);
    }

    /// <summary>
    /// Indexes the realtime providers of the job and searches the refreshed index.
    /// </summary>
    public async ValueTask<PaginatedResult<IndexedOmni>> RealtimeSearchAsync(SearchContext context, IndexJob job, TaskOwner taskOwner) {
        // Disruptor ring buffers require a power-of-two size, and every slot is preallocated by
        // the event factory below.
        const int ringBufferSize = 4096;

        if (context == null) {
            throw new ArgumentNullException(nameof(context));
        }

        if (taskOwner == null) {
            throw new ArgumentNullException(nameof(taskOwner));
        }

        var startInfo = job.GetStartInfo();
        // If the provider set or its provider list is null, or no provider is realtime, the method
        // returns null rather than an empty page.
        var providers = startInfo.GetProviderSet()?.GetProviders()?
                                 .Where(x => x.IndexType == IndexType.Realtime)
                                 .ToArray();

        if (providers == null || providers.Length == 0) {
            return null;
        }

        if (!_indexSynced) {
            await PrepareRealtimeIndexAsync(context);
            _indexSynced = true;
        }

        var indexMode = IndexStartInfoExtensions.IncludesContent(startInfo) ? IndexMode.Content : IndexMode.Metadata;
        // For example, 8 reported processors give 16 worker handlers.
        var handlerCount = MachineInfo.Get().GetProcessorCount() * 2;
        var indexKey = new IndexKey(indexMode, IndexScope.Realtime);

        // The factory fills every slot with a placeholder upsert payload, and producers overwrite
        // a claimed slot instead of allocating. Multi producer mode is chosen when more than one
        // provider task claims sequences at the same time.
        var disruptor = new Disruptor<RealtimeIndexEvent>(
                                                          () => new RealtimeIndexEvent {
                                                                    Payload = new IndexPayload(indexKey, IndexOperation.Upsert, new FileEntity(), null, null, null)
                                                                },
                                                          ringBufferSize,
                                                          TaskScheduler.Default,
                                                          providers.Length > 1 ? ProducerType.Multi : ProducerType.Single,
                                                          new BlockingWaitStrategy());

        var guard = new WorkGuard(TaskOwner.GetCancellationToken(taskOwner), Deadline.From(taskOwner.GetDeadline()), 10);
        // One writer session is acquired for the index key and handed to every handler created
        // below.
        var writerSession = _indexWriter.AcquireWriter(indexKey);

        var handlers = Enumerable.Repeat(0, handlerCount)
                                 .Select(_ => CreateEventHandler(writerSession))
                                 .ToArray();

        // A worker pool hands each published event to exactly one of the handlers, rather than to
        // all of them.
        disruptor.HandleEventsWithWorkerPool(handlers);
        disruptor.Start();
        var ringBuffer = disruptor.RingBuffer;

        var claimTimeout = TimeSpan.FromSeconds(120);
        var shutdownTimeout = TimeSpan.FromSeconds(120);
        var claimFailures = 0;

        var producers = new Task[providers.Length];

        for (var i = 0; i < providers.Length; i++) {
            var provider = providers[i];

            // The token passed to Task.Run only cancels a task that has not started yet. The loop
            // checks cancellation and the guard itself for each entry.
            producers[i] = Task.Run(() => {
                                        if (taskOwner.IsCancellationRequested()) {
                                            throw taskOwner.CreateCanceledException();
                                        }

                                        var dirInfo = new DirectoryInfo(provider.Directory);
                                        var options = EnumerationOptionAdapter.Adapt(dirInfo, null);

                                        using var entries = _walker.Enumerate(options, dirInfo);
                                        entries.Reset();

                                        while (entries.MoveNext()) {
                                            if (taskOwner.IsCancellationRequested()) {
                                                throw taskOwner.CreateCanceledException();
                                            }

                                            if (guard.ShouldAbort()) {
                                                throw new OperationCanceledException();
                                            }

                                            var fsInfo = entries.Current.FsInfo;
                                            var entity = FileEntityFactory.Create(fsInfo, null, null);
                                            // A result of -1 means no slot was claimed within 120
                                            // seconds. The failure is counted and this provider
                                            // stops walking, so its remaining entries are not
                                            // indexed.
                                            var sequence = DisruptorExtensions.TryNext(disruptor, claimTimeout);

                                            if (sequence == -1) {
                                                Interlocked.Increment(ref claimFailures);
                                                return;
                                            }

                                            // Publishing in finally ensures a claimed sequence is
                                            // always published, even if filling the slot throws.
                                            // An unpublished sequence would stall every consumer
                                            // behind it.
                                            try {
                                                var fsEvent = ringBuffer[sequence];
                                                fsEvent.SetFileSystemInfo(fsInfo);
                                                fsEvent.SetEntry(entity);
                                                fsEvent.Payload.Assign(fsInfo, entity);
                                            } finally {
                                                ringBuffer.Publish(sequence);
                                            }
                                        }
                                    }, TaskOwner.GetCancellationToken(taskOwner));
        }

        // If any producer throws, including on cancellation or a guard abort, the disruptor is
        // shut down before the exception propagates.
        try {
            await Task.WhenAll(producers);
        } catch {
            DisruptorExtensions.TryShutdown(disruptor, shutdownTimeout);
            throw;
        }

        // After a claim failure, shutdown is started on an unawaited task, so the method goes on
        // without waiting for the consumers. Otherwise it waits here for shutdown, up to the
        // 120-second timeout.
        if (claimFailures > 0) {
            _ = Task.Run(() => DisruptorExtensions.TryShutdown(disruptor, shutdownTimeout), TaskOwner.GetCancellationToken(taskOwner));
        } else {
            DisruptorExtensions.TryShutdown(disruptor, shutdownTimeout);
        }

        // Cancellation is checked again after the shutdown, so a cancel that arrives while the
        // handlers drain skips the queueing and the search.
        if (taskOwner.IsCancellationRequested()) {
            throw taskOwner.CreateCanceledException();
        }

        // The build-done request is queued first, and then a forced change notification is sent,
        // so the search below sees the newly written documents.
        await GetIndexQueue().EnqueueAsync(new IndexQueueRequest("RealtimeBuildDone"), false, false);
        NotifyIndexChanged("RealtimeBuildDone-ForceReload", true);

        var searchRequest = _requestFactory.CreateForJob(job);
        // The job's filter is cleared, so the search covers the whole realtime index.
        searchRequest.SetFilter(null);

        // This calls the overload that takes a LuceneSearchRequest, not this method again.
        return await RealtimeSearchAsync(new LuceneSearchRequest(searchRequest));
    }
}
