/*
 * Indexes file documents by extending a generic Lucene indexer and overriding its hooks. Before
 * each batch, PrepareBatchAsync runs the execution-profile policy, records a restart status when
 * the policy asks for one, and partitions the pending documents using the resulting profile.
 * ProcessDocumentAsync extracts content for one document and obtains an updated budget from the
 * budget controller. The indexing and failure hooks add evidence to one of two registries and
 * record run status through the shared recorder and database session provider. Roots passed to
 * RegisterRoot are held by id until FlushRootsAsync commits them through their committers and then
 * discards them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing.Contracts;

namespace VeltaZa.Backend.FileSystem
{

	/// <summary>
	/// 文件系统索引
	/// </summary>
	internal class FileSystemsLuceneIndexer : LuceneIndexer<IndexItem<FileDoc, FileDocMeta>, ExtractedDocument, IndexingBudget>
	{
		private readonly ILogger log;
		private readonly IDbSessionProvider db;
        private IndexStatusRecorder statusRecorder;
        private readonly IndexingExecutionProfilePolicy executionProfilePolicy;
        private readonly StableFileContentExtractor stableFileContentExtractor;
        private readonly FileContentBudgetController contentBudgetController;
        private readonly FileIndexingOptions fileIndexingOptions;
        /// <summary>
        /// Run-level registry: it receives run-state changes, restart notices and multi-document
        /// batch paths.
        /// </summary>
        private readonly IndexingEvidenceRegistry evidenceRegistry;
        /// <summary>
        /// Per-document registry: it receives single indexed or failed documents. Both registries
        /// are built from the same dm.Id.
        /// </summary>
        private readonly IndexingEvidenceRegistry fileEvidenceRegistry;
        private ExecutionProfileBase executionProfile;
        /// <summary>
        /// Keyed by root id, so registering a second batch with the same id replaces the first.
        /// Entries stay here until FlushRootsAsync clears them.
        /// </summary>
        private readonly Dictionary<int, IndexRootBatch<FileDoc, FileDocMeta>> activeRoots = new();

        /// <summary>
        /// The commit interval is fixed once from dm. GetCommitInterval is static because it runs
        /// in the base-constructor call, before this instance is set up.
        /// </summary>
        public FileSystemsLuceneIndexer(DataModel dm,
            LuceneIndexState<IndexItem<FileDoc, FileDocMeta>, ExtractedDocument> runningState,
            IndexingBudget budget,
            ExecutionProfileBase profile,
            ILogger zlog,
            IDbSessionProvider dbProvide,
            RabbitPublisher pushlisher,
            BlockingCollection<QueueIndexData<IndexItem<FileDoc, FileDocMeta>>> indexQueue,
            IndexJourneyQueue2 s,
            IndexStatusRecorder recorder,
            IndexingExecutionProfilePolicy profilePolicy,
            StableFileContentExtractor contentExtractor,
            FileContentBudgetController budgetController,
            FileIndexingOptions options) : base(runningState, budget, new IndexCommitTimer(GetCommitInterval(dm)), zlog, "文件索引", dbProvide, pushlisher, indexQueue, s)
		{
			log = zlog; db = dbProvide;
            this.statusRecorder = recorder;
            this.executionProfilePolicy = profilePolicy;
            this.stableFileContentExtractor = contentExtractor;
            this.contentBudgetController = budgetController;
            this.fileIndexingOptions = options;
            // This is only the starting profile. ApplyExecutionPolicy replaces it at every
            // PrepareBatchAsync.
            CurrentExecutionProfile = profile;
            this.evidenceRegistry = new IndexingEvidenceRegistry(dm.Id);
            this.fileEvidenceRegistry = new IndexingEvidenceRegistry(dm.Id);
		}

        public ExecutionProfileBase CurrentExecutionProfile
        {
            get => executionProfile;
            private set => executionProfile = value;
        }

        public void RegisterRoot(IndexRootBatch<FileDoc, FileDocMeta> root)
        {
            activeRoots[root.Root.Id] = root;
        }

        /// <summary>
        /// 处理需要索引的DoucmentData
        /// </summary>
        protected override async Task<IndexingBudget> ProcessDocumentAsync(
            LuceneIndexState<IndexItem<FileDoc, FileDocMeta>, ExtractedDocument> state,
            IndexBatchContext<IndexItem<FileDoc, FileDocMeta>, ExtractedDocument> context,
            IndexingBudget budget)
        {
            // Takes the batch item with the largest numeric Id, so Id "12" beats "9" where a
            // string comparison would not. Every Id must parse as an int or int.Parse throws. A
            // null or empty Items gives null, so the code falls back to Current.
            var document = context.Items?.MaxBy(item => int.Parse(item.Document.Id))?.Document
                           ?? context.Current?.Document;
            var request = new ContentExtractionRequest<FileDoc>(context.Scope, document);
            var extraction = await stableFileContentExtractor.ExtractAsync(request, state, context.CancellationToken);
            var next = await contentBudgetController.AcquireAsync(budget, extraction);
            // Tags the returned budget with the batch it was acquired for.
            next.AttachBatch(context.BatchId);
            return next;
        }

        private ExecutionProfileBase ApplyExecutionPolicy(ExecutionProfileBase profile)
        {
            // The policy is evaluated on every call. Its Profile is adopted below whether or not a
            // restart is required.
            var decision = executionProfilePolicy.Evaluate(profile);
            if (decision.RequiresRestart)
            {
                var restartState = IndexRunState.Restarting;
                // The Restarting state is recorded in the run registry before the log line and
                // before the profile switch.
                statusRecorder.Record(db, in restartState, decision.Message, evidenceRegistry);
                var next = decision.Profile;
                log.LogInformation("{RestartMessage}; ExecutionProfile WorkerCount: {WorkerCount}, DocumentBudget: {DocumentBudget}, FileBudget: {FileBudget}, FlushInterval: {FlushInterval}",
                    decision.Message, next.WorkerCount, next.DocumentBudget, next.FileBudget, next.FlushInterval);
            }
            CurrentExecutionProfile = decision.Profile;
            return decision.Profile;
        }

        /// <summary>
        /// Reports whether current differs from previous by at least thresholdPercent of previous.
        /// For example, 200 to 230 with threshold 15 gives 30/200*100 = 15, which is at least 15,
        /// so the result is true.
        /// </summary>
        public static bool HasSignificantChange(int previous, int current, float thresholdPercent)
        {
            // A negative threshold is rejected with ArgumentException.
            if (thresholdPercent < 0f)
            {
                throw new ArgumentException("阈值必须为非负数");
            }
            // With no base value to take a percentage of, any nonzero current counts as
            // significant, and 0 to 0 does not.
            if (previous == 0)
            {
                return Math.Abs(current) > 0;
            }
            // The operands are cast to double so the ratio is not truncated by integer division.
            return (double)Math.Abs(current - previous) / (double)Math.Abs(previous) * 100d >= thresholdPercent;
        }

        private static TimeSpan GetCommitInterval(DataModel dm)
        {
            // Resolving embedded content doubles the commit interval from 5 to 10 minutes.
            if (dm.ContentResolveOptions.ResolveEmbeddedContent)
            {
                return TimeSpan.FromMinutes(10);
            }
            return TimeSpan.FromMinutes(5);
        }

        protected override string GetDocumentName(IndexItem<FileDoc, FileDocMeta> item, bool shortName)
        {
            if (shortName)
            {
                return item.Document.Name;
            }
            // The long form is built by FileDocFormatter from the whole document rather than from
            // its name alone.
            return FileDocFormatter.Describe(item.Document);
        }

        protected override bool TryGetDocumentWeight(IndexItem<FileDoc, FileDocMeta> item, out int weight)
        {
            weight = item.Weight;
            // A weight of zero or less is treated as having no weight, although the out value is
            // still set.
            return weight > 0;
        }

        protected override void OnRunStateChanged(IndexRunState state, string message)
        {
            base.OnRunStateChanged(state, message);
            statusRecorder.Record(db, in state, message, evidenceRegistry);
        }

        protected override void OnDocumentFailed(IndexRunState state, string message, IndexItem<FileDoc, FileDocMeta> item)
        {
            // Failures reach the base handler only when the option allows it. Evidence below is
            // recorded either way.
            if (fileIndexingOptions.PropagateFailures)
            {
                base.OnDocumentFailed(state, message, item);
            }
            var registry = fileEvidenceRegistry;
            registry.Add(item.Document, EvidenceKind.Failed);
            statusRecorder.Record(db, in state, message, registry);
        }

        protected override void OnDocumentIndexed(IndexRunState state, string message, ExtractedDocument result)
        {
            base.OnDocumentIndexed(state, message, result);
            RecordIndexed(state, message, result);
        }

        private void RecordIndexed(IndexRunState state, string message, ExtractedDocument result)
        {
            var document = result.Request.Document;
            var registry = fileEvidenceRegistry;
            registry.Add(document, EvidenceKind.Indexed);
            statusRecorder.Record(db, in state, message, registry);
        }

        protected override void OnDocumentsIndexed(IndexRunState state, string message, ExtractedDocument[] results)
        {
            base.OnDocumentsIndexed(state, message, results);
            // A single result takes the per-document path. Any other count, including zero, stores
            // all paths as one BatchIndexed entry in the run registry.
            if (results.Length == 1)
            {
                RecordIndexed(state, message, results[0]);
                return;
            }
            evidenceRegistry.Add(results.Select(result => result.Request.Document.Path).ToArray(), EvidenceKind.BatchIndexed);
            statusRecorder.Record(db, in state, message, evidenceRegistry);
        }

        protected override Task<LuceneIndexState<IndexItem<FileDoc, FileDocMeta>, ExtractedDocument>> PrepareBatchAsync(
            LuceneIndexState<IndexItem<FileDoc, FileDocMeta>, ExtractedDocument> state)
        {
            // Applying the policy here means each batch is partitioned with the freshly evaluated
            // profile, which may also record a restart.
            var partitions = DocumentPartitioner.Partition<ExtractedDocument>(ApplyExecutionPolicy(CurrentExecutionProfile), state.PendingDocuments);
            state.Partitions = partitions;
            return Task.FromResult(state);
        }

        protected override async Task FlushRootsAsync()
        {
            // Commits run one at a time in registration order. If any commit throws, Clear is
            // skipped and every root stays registered.
            foreach (var root in activeRoots.Values)
            {
                foreach (var committer in root.Committers)
                {
                    await committer.CommitAsync(root.Attempt, root.Root);
                }
            }
            activeRoots.Clear();
        }
    }
}
