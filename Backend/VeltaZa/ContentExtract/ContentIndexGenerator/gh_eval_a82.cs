/*
 * Collects text spans from resolved files into per-worker accumulators, then writes them to a
 * store once per batch after deleting the batch's earlier entries. Before a batch, eval_eu resets
 * at least one Batch slot and tags each slot with the batch index. During the batch, eval_ev
 * records each item's id and path in its worker's slot and streams the spans produced for that
 * item. eval_ew gathers every slot carrying the current index, deletes by visited ids and paths,
 * creates the spans, and then clears the slots' index. Items whose ids are still pending in the
 * context are held back in a DeferredFlush, which later replays the same delete-then-create steps
 * or, when discarded, only logs a warning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa;
using VeltaZa.ContentExtract.Contracts;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.IO.FileSystem;

namespace VeltaZa.ContentExtract.ContentIndexGenerator;

[DebuggerDisplay("Source={_source}")]
internal class Fileindexagent<TItem>
    : gh_eval_asa<gh_eval_awk, TItem>
{
    private readonly ILogger _logger;
    private readonly gh_eval_bbo _store;
    private readonly gh_eval_a8x<gh_eval_oo> _embeddingGenerator;
    private readonly gh_eval_a8t[] _spanProviders;
    /// <summary>
    /// Pool of Batch accumulators created through CreateBatch, addressed by slot number in eval_ev
    /// and scanned by index tag in eval_ew.
    /// </summary>
    private readonly gh_eval_art<Batch> _batches;

    public override string eval_es => "TextSpanEmbedding";

    public override int eval_et => 400;

    public Fileindexagent(FileSystemSourceDescriptor source, gh_eval_bbo store, gh_eval_a8x<gh_eval_oo> embeddingGenerator, gh_eval_a8t[] spanProviders, ILogger logger, gh_eval_ar8 options = null)
        : base(source, options)
    {
        _logger = logger;
        _store = store;
        _embeddingGenerator = embeddingGenerator;
        _spanProviders = spanProviders;
        _batches = new gh_eval_art<Batch>(CreateBatch);
    }

    public override Task eval_eu(gh_eval_ar4<gh_eval_awk, TItem> batch)
    {
        // Math.Max keeps at least one slot: an eval_a of 0 gives num 1, and an eval_a of 4 gives
        // 4, so slot 0 is reset even for an empty count.
        int num = System.Math.Max(1, batch.eval_j().eval_a);
        _batches.eval_c(num);
        for (int i = 0; i < num; i++)
        {
            // Every slot from 0 to num-1 gets the current batch index and empty collections. Reset
            // also creates the slot's embedder the first time, which AppendAsync depends on.
            _batches.eval_d(i).Reset(batch.eval_l());
        }
        return Task.CompletedTask;
    }

    public override async Task eval_ev(gh_eval_ar3<gh_eval_awk, TItem> item, gh_eval_ar4<gh_eval_awk, TItem> batch, FileResolvePipelineContext context, FileResolveArtifact artifact, gh_eval_asw worker)
    {
        gh_eval_awk file = item.eval_s();
        // The worker's slot number picks the Batch, so each worker appends to its own accumulator;
        // the slots reset in eval_eu are 0 to num-1.
        int slot = worker.eval_b().eval_a();
        Batch target = _batches.eval_d(slot);
        // Id and path are recorded before spans are streamed, so a file that yields no spans is
        // still part of the deletes at flush time.
        target.Visit(((gh_eval_gl)file).Id, ((gh_eval_gl)file).Path);
        LoggerExtensions.LogDebug(_logger, "[EmbeddingBatch] {Path}", new object[1] { ((gh_eval_gl)file).Path });
        await target.AppendAsync(artifact, gh_eval_awe.eval_a((gh_eval_oo)file), eval_b());
    }

    public override async Task<gh_eval_ar5<gh_eval_awk, TItem>> eval_ew(gh_eval_ar6<gh_eval_awk, TItem> context)
    {
        gh_eval_ar4<gh_eval_awk, TItem> current = context.eval_e();
        // Only slots tagged with this batch's index take part; slots cleared by ClearIndex or
        // reset for another index are skipped.
        Batch[] batches = _batches.eval_b().Where(b => b.BatchIndex == current.eval_l()).ToArray();
        // Ids from all matching slots are merged ignoring case, so "Doc1" seen by two workers
        // becomes one entry.
        string[] visitedIds = batches.SelectMany(b => b.VisitedIds).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        // With no visited file there is nothing to delete or create, so the slots are untagged and
        // null is returned, meaning no deferred work.
        if (visitedIds.Length == 0)
        {
            foreach (Batch batch in batches)
            {
                batch.ClearIndex();
            }
            return null;
        }

        gh_eval_a97[] spans = batches.SelectMany(b => b.Spans).ToArray();
        string[] visitedPaths = batches.SelectMany(b => b.VisitedPaths).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

        // pendingIds is null when context.eval_a() is null, which sends every id, path and span to
        // immediate processing below. Blank paths are left out of pendingPaths.
        HashSet<string> pendingIds = context.eval_a()?
            .Select(x => ((gh_eval_gl)x.eval_s()).Id)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        HashSet<string> pendingPaths = context.eval_a()?
            .Select(x => ((gh_eval_gl)x.eval_s()).Path)
            .Where(p => !string.IsNullOrWhiteSpace(p))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        // Each visited id, path and span goes to one side only: immediate if not pending, deferred
        // if pending. For visited {A, B} and pending {B}, A is deleted now and spans with
        // KnowledgeId A are created, while B and spans with KnowledgeId B go to the DeferredFlush.
        string[] idsToDelete = pendingIds == null ? visitedIds : visitedIds.Where(id => !pendingIds.Contains(id)).ToArray();
        string[] pathsToDelete = pendingPaths == null ? visitedPaths : visitedPaths.Where(p => !pendingPaths.Contains(p)).ToArray();
        gh_eval_a97[] spansToCreate = pendingIds == null ? spans : spans.Where(s => !pendingIds.Contains(s.KnowledgeId)).ToArray();
        string[] deferredIds = pendingIds == null ? Array.Empty<string>() : visitedIds.Where(id => pendingIds.Contains(id)).ToArray();
        string[] deferredPaths = pendingPaths == null ? Array.Empty<string>() : visitedPaths.Where(p => pendingPaths.Contains(p)).ToArray();
        gh_eval_a97[] deferredSpans = pendingIds == null ? Array.Empty<gh_eval_a97>() : spans.Where(s => pendingIds.Contains(s.KnowledgeId)).ToArray();

        using gh_eval_a8m embedder = new gh_eval_a8m(_store, _embeddingGenerator, _spanProviders, 100);
        try
        {
            // Deletes by id and then by path run before any span is created. A failed delete is
            // logged and rethrown here, before the finally below is entered, so the slots keep
            // their tag in that case.
            int removedById = idsToDelete.Length == 0 ? 0 : await embedder.eval_b(idsToDelete);
            int removedByPath = pathsToDelete.Length == 0 ? 0 : await embedder.eval_a(pathsToDelete);
        }
        catch (Exception ex)
        {
            LoggerExtensions.LogError(_logger, ex, "Error Delete embedding for source {SourceId}", new object[1] { eval_b().Id });
            throw;
        }

        try
        {
            try
            {
                // A creation failure is logged with the source id and rethrown, and the finally
                // still untags the slots, so they no longer match this index in a later eval_ew.
                if (spansToCreate.Length != 0)
                {
                    await embedder.eval_b(spansToCreate);
                }
            }
            catch (Exception ex)
            {
                LoggerExtensions.LogError(_logger, ex, "Error Create embedding for source {SourceId}", new object[1] { eval_b().Id });
                throw;
            }
        }
        finally
        {
            foreach (Batch batch in batches)
            {
                batch.ClearIndex();
            }
        }

        // Deferred paths and spans are returned only when at least one visited id is pending;
        // otherwise nothing is deferred and null is returned.
        if (deferredIds.Length != 0)
        {
            return new DeferredFlush(_store, _embeddingGenerator, _spanProviders, _logger, eval_b().Id, deferredIds, deferredPaths, deferredSpans);
        }
        return null;
    }

    private Batch CreateBatch()
    {
        return new Batch(_store, _embeddingGenerator, _spanProviders);
    }

    /// <summary>
    /// Holds the held-back ids, paths and spans of one flush in their own arrays, together with the
    /// store dependencies, so the work can run after the slots' lists have been cleared by a later
    /// Reset.
    /// </summary>
    private sealed class DeferredFlush : gh_eval_ar5<gh_eval_awk, TItem>
    {
        private readonly gh_eval_bbo _store;
        private readonly gh_eval_a8x<gh_eval_oo> _embeddingGenerator;
        private readonly gh_eval_a8t[] _spanProviders;
        private readonly ILogger _logger;
        private readonly string _sourceId;
        private readonly string[] _sourceIds;
        private readonly string[] _paths;
        private readonly gh_eval_a97[] _spans;

        public DeferredFlush(gh_eval_bbo store, gh_eval_a8x<gh_eval_oo> embeddingGenerator, gh_eval_a8t[] spanProviders, ILogger logger, string sourceId, string[] sourceIds, string[] paths, gh_eval_a97[] spans)
        {
            _store = store;
            _embeddingGenerator = embeddingGenerator;
            _spanProviders = spanProviders;
            _logger = logger;
            _sourceId = sourceId;
            _sourceIds = sourceIds;
            _paths = paths;
            _spans = spans;
        }

        /// <summary>
        /// Replays the flush order on the held-back data: delete by ids, delete by paths, then
        /// create spans, skipping each step whose array is empty; the items and batch arguments are
        /// not read. Any failure is logged once with the source id and rethrown, leaving the later
        /// steps undone.
        /// </summary>
        public async Task eval_n6(gh_eval_ar3<gh_eval_awk, TItem>[] items, gh_eval_ar4<gh_eval_awk, TItem> batch)
        {
            using gh_eval_a8m embedder = new gh_eval_a8m(_store, _embeddingGenerator, _spanProviders, 100);
            try
            {
                int removedById = _sourceIds.Length == 0 ? 0 : await embedder.eval_b(_sourceIds);
                int removedByPath = _paths.Length == 0 ? 0 : await embedder.eval_a(_paths);
                if (_spans.Length != 0)
                {
                    await embedder.eval_b(_spans);
                }
            }
            catch (Exception ex)
            {
                LoggerExtensions.LogError(_logger, ex, "Error deferred flush embedding for source {SourceId}", new object[1] { _sourceId });
                throw;
            }
        }

        /// <summary>
        /// Discarding touches no store; it only logs a warning with the source id, batch index and
        /// item count.
        /// </summary>
        public Task eval_n7(gh_eval_ar3<gh_eval_awk, TItem>[] items, gh_eval_ar4<gh_eval_awk, TItem> batch)
        {
            LoggerExtensions.LogWarning(_logger, "Discard deferred TextSpan flush for source {SourceId}, batch {BatchIndex}, items {Count}", new object[3] { _sourceId, batch.eval_l(), items.Length });
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Per-slot accumulator holding the tag of the batch it serves, the spans streamed so far, and
    /// the case-insensitive sets of file ids and paths seen.
    /// </summary>
    private sealed class Batch
    {
        private readonly gh_eval_bbo _store;

        private readonly gh_eval_a8x<gh_eval_oo> _embeddingGenerator;

        private readonly gh_eval_a8t[] _spanProviders;

        private int _batchIndex;

        /// <summary>
        /// Created once by the first Reset and reused on every later reset of this slot.
        /// </summary>
        private gh_eval_a8m _embedder;

        private List<gh_eval_a97> _spans = new List<gh_eval_a97>(1024);

        private HashSet<string> _visitedIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private HashSet<string> _visitedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Batch(gh_eval_bbo store, gh_eval_a8x<gh_eval_oo> embeddingGenerator, gh_eval_a8t[] spanProviders)
        {
            _store = store;
            _embeddingGenerator = embeddingGenerator;
            _spanProviders = spanProviders;
        }

        public List<gh_eval_a97> Spans
        {
            get
            {
                return _spans;
            }
            private set
            {
                _spans = value;
            }
        }

        public HashSet<string> VisitedIds
        {
            get
            {
                return _visitedIds;
            }
            private set
            {
                _visitedIds = value;
            }
        }

        public HashSet<string> VisitedPaths
        {
            get
            {
                return _visitedPaths;
            }
            private set
            {
                _visitedPaths = value;
            }
        }

        private gh_eval_a8m Embedder
        {
            get
            {
                return _embedder;
            }
            set
            {
                _embedder = value;
            }
        }

        public int BatchIndex
        {
            get
            {
                return _batchIndex;
            }
            private set
            {
                _batchIndex = value;
            }
        }

        /// <summary>
        /// Must run before AppendAsync, since Embedder stays null until the first Reset.
        /// </summary>
        public void Reset(int batchIndex)
        {
            BatchIndex = batchIndex;
            Spans.Clear();
            VisitedIds.Clear();
            VisitedPaths.Clear();
            if (Embedder != null)
            {
                return;
            }
            Embedder = new gh_eval_a8m(_store, _embeddingGenerator, _spanProviders, 100);
        }

        /// <summary>
        /// Duplicate ids or paths, compared ignoring case, are stored once. A null, empty or
        /// whitespace path is not recorded, while the id is added as given.
        /// </summary>
        public void Visit(string id, string path)
        {
            VisitedIds.Add(id);
            if (!string.IsNullOrWhiteSpace(path))
            {
                VisitedPaths.Add(path);
            }
        }

        /// <summary>
        /// Spans arrive as an async stream and are appended one by one, so spans received earlier
        /// are already in Spans if the enumeration throws partway.
        /// </summary>
        public async Task AppendAsync(FileResolveArtifact artifact, IndexedFileItem file, FileSystemSourceDescriptor source)
        {
            await foreach (gh_eval_a97 current in Embedder.eval_b(artifact, file, source))
            {
                Spans.Add(current);
            }
        }

        /// <summary>
        /// Only untags the slot by setting its index to 0; spans and visited sets stay until the
        /// next Reset clears them.
        /// </summary>
        public void ClearIndex()
        {
            BatchIndex = 0;
        }
    }
}
