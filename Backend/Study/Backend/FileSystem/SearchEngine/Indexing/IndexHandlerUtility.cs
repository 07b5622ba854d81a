/*
 * Sizes and finishes Lucene indexing batches: one group of methods merges per-indexer segments
 * into the main index writer and commits, and the other derives parallelism and document buffer
 * sizes from the performance mode, configured parallel counts, machine memory and AI model memory.
 * The overloads that take no DeviceInfoSnapshot build a fresh one from current processor and
 * memory readings, so their results change as available memory changes. GetBatchSize combines the
 * helpers in a fixed order. First comes the memory-based parallel count, then the resource caps,
 * then the split across long-context indexers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Diagnostics;
using VeltaZa.FileSystem;
using VeltaZa.Indexing.Contracts;

namespace Study.Backend.FileSystem.SearchEngine.Indexing;

internal static class IndexHandlerUtility
{
    private const bool OutPutDebug = false;

    public static Task ReleaseAll<T>(this IndexTask<T> those,
        IndexWriterContext writer,
        OutputLog log)
        where T : IndexingContentSlot
    {
        // Releases every indexer the task holds, not only those that produced output.
        return those.ReleaseAll(writer, log, those.GetIndexers(), true);
    }

    public static Task ReleaseAll<TMessage, T>(this IndexTask<T> those,
        IndexWriterContext writer,
        OutputLog log,
        IndexingConsumer<TMessage, T>[] consumers)
        where T : IndexingContentSlot
    {
        // Uses only the indexers behind the given consumers, taken from each consumer's context.
        var usedIndexer = consumers.Select(x => x.GetContext().GetIndexer()).ToArray();
        return those.ReleaseAll(writer, log, usedIndexer, true);
    }

    public static async Task ReleaseAll<T>(this IndexTask<T> those,
        IndexWriterContext writer,
        OutputLog log,
        DocumentIndexer<T>[] usedIndexer,
        bool releaseIndexers = true)
        where T : IndexingContentSlot
    {
        // With no indexers there is nothing to merge or commit, but the task's indexers are still
        // released at the end.
        if (usedIndexer != null && usedIndexer.Length > 0)
        {
            var total = 0;
            for (int i = 0; i < usedIndexer.Length; i++)
            {
                var indexer = usedIndexer[i];
                // The document count is read before Complete is awaited, and the sum is passed to
                // AddIndexes.
                total += indexer.Slot.Content.GetDocumentCount();
                await indexer.Complete();
                // Deleted terms are read only after Complete. They are applied to the main writer
                // before the slot directories are added, so the deletes target documents already
                // in the main index.
                var deleted = indexer.Slot.Content.GetDeletedTerms();
                if (deleted != null && deleted.Count > 0)
                {
                    writer.GetWriter().DeleteDocuments(deleted.ToArray());
                }
            }

            // All slot directories are merged in one call, followed by a single commit for the
            // whole batch.
            writer.AddIndexes(usedIndexer.Select(x => x.Slot.Directory).ToArray(), total);
            await writer.Commit(log, true, true);

            if (releaseIndexers)
            {
                for (int i = 0; i < usedIndexer.Length; i++)
                {
                    // Indexers are released only after the commit, so their directories stay
                    // available during the merge.
                    usedIndexer[i].Release();
                }
            }
        }

        those.ReleaseIndexers();
    }

    public static int GetBodyParallelCount(IndexerPerformanceOptions indexerOptions)
    {
        return GetBodyParallelCount(indexerOptions, GetDeviceInfoSnapshot());
    }

    public static int GetBodyParallelCount(IndexerPerformanceOptions indexerOptions, DeviceInfoSnapshot deviceInfo)
    {
        // Example: ParallelCount 32 gives 4. A memory reading of 24 GB gives floor(2.4) = 2, so
        // the result is 2. Both terms are at least 1.
        var parallelCount = Math.Max(1, indexerOptions.ParallelCount / 8);
        var memory = deviceInfo.AvailableOrTotalMemorySize(0.5f);
        var gb = memory.GigaBytes;
        var memoryLimit = (int)Math.Max(1f, gb / 10f);
        return Math.Min(parallelCount, memoryLimit);
    }

    public static GhLuceneBufferOptions GetBatchSize(IndexingTaskProfile me, IndexerPerformanceOptions perf)
    {
        return GetBatchSize(me, perf, GetDeviceInfoSnapshot(), []);
    }

    public static GhLuceneBufferOptions GetBatchSize(IndexingTaskProfile me, IndexerPerformanceOptions perf, DeviceInfoSnapshot deviceInfo,
        IReadOnlyList<IndexingResourceProfile> indexerResources)
    {
        var parallelCount = GetParallelCount(perf, deviceInfo);
        // Resource caps apply before the long-context split, so the split divides an already
        // capped count. For example, a cap of 6 with 4 long-context indexers gives 1.
        parallelCount = ApplyIndexingResourceLimit(parallelCount, me.ContentResolveOptions, perf, deviceInfo, indexerResources);
        var documentBufferSize = GetDocumentBatchSize(perf.Mode, deviceInfo);
        // The file-size maximum returns 0, so the buffer options carry 0 for the file size.
        var fileBufferSize = GetDocumentBufferFileSizeMaximum(documentBufferSize, me);
        Assertion.Assert(parallelCount > 0);
        Assertion.Assert(documentBufferSize > 0);
        Assertion.Assert(fileBufferSize >= 0);
        var longContextIndexerCount = perf.GetLongContextIndexerCount();
        if (longContextIndexerCount > 1)
        {
            parallelCount = Math.Max(1, parallelCount / longContextIndexerCount);
        }

        // Both GetBatchSize variants pass a 120-second span to the buffer options.
        return new GhLuceneBufferOptions(parallelCount, documentBufferSize, fileBufferSize, TimeSpan.FromSeconds(120));
    }

    public static GhLuceneBufferOptions GetBatchSize(IndexerPerformanceOptions perf)
    {
        var deviceInfo = GetDeviceInfoSnapshot();
        var parallelCount = GetParallelCount(perf, deviceInfo);
        var documentBufferSize = GetDocumentBatchSize(perf.Mode, deviceInfo);
        var fileBufferSize = GetDocumentBufferFileSizeMaximum(documentBufferSize, null);
        Assertion.Assert(parallelCount > 0);
        Assertion.Assert(documentBufferSize > 0);
        Assertion.Assert(fileBufferSize >= 0);
        return new GhLuceneBufferOptions(parallelCount, documentBufferSize, fileBufferSize, TimeSpan.FromSeconds(120));
    }

    private static DeviceInfoSnapshot GetDeviceInfoSnapshot()
    {
        // The snapshot captures processor count, total memory and available memory at the time of
        // the call.
        return new DeviceInfoSnapshot(Environment.ProcessorCount,
            // main constructor expects MemorySize instances, provide them explicitly
            VeltaZa.Indexing.Contracts.MemorySize.FromGb(SystemMemoryInfo.TotalGb()),
            VeltaZa.Indexing.Contracts.MemorySize.FromGb(SystemMemoryInfo.AvailableGb()), false, null);
    }

    private static int GetDocumentBatchSize(PerformanceMode mode, DeviceInfoSnapshot deviceInfo)
    {
        // Example: 4 GB gives 2,000,000, and Medium multiplies that to 12,000,000. At 0.5 GB the
        // product is 250,000, which is raised to the 500,000 floor, and Minimum then yields
        // 100,000.
        var gb = deviceInfo.AvailableOrTotalMemorySize(0.5f).GigaBytes;
        float value;
        if (gb <= 0)
        {
            value = 500000f;
        }
        else
        {
            value = 500000f * gb;
        }

        value = Math.Max(500000f, value);

        switch (mode)
        {
            case PerformanceMode.Minimum:
                return (int)(value * 0.2f);
            case PerformanceMode.Low:
                return (int)(value * 0.6f);
            case PerformanceMode.Balance:
                return (int)(value * 1f);
            case PerformanceMode.Medium:
                return (int)(value * 6f);
            case PerformanceMode.High:
                return (int)(value * 8f);
            case PerformanceMode.Max:
                return (int)(value * 10f);
            default:
                // Modes without a case of their own, such as Inherit or Standard, use a factor of
                // 4.
                return (int)(value * 4f);
        }
    }

    private static long GetDocumentBufferFileSizeMaximum(int buffer, IndexingTaskProfile t = null)
    {
        return 0;
    }

    private static long GetDocumentBufferFileSizeMinimum(int buffer, IndexingTaskProfile t = null)
    {
        // The result is at least 134217728 bytes, or four bytes per buffered document when that is
        // larger.
        return Math.Max(134217728L, buffer * 4L);
    }

    private static int GetVariableRequirement(IndexerPerformanceOptions perf)
    {
        var memory = GetDeviceInfoSnapshot().AvailableOrTotalMemorySize(0.5f);
        var gb = memory.GigaBytes;
        if (gb <= 0)
        {
            return -1;
        }
        var suggestion = perf.GetMemoryFactor();
        // The memory factor scales 100 units per rounded gigabyte, and the result never drops
        // below bodyResourceLimitMinimum.
        var bytes = (int)(Math.Round(gb, 0) * 100 * suggestion);
        //注意100这个数字可能对于某些索引器来讲量级不对。
        return Math.Max(bodyResourceLimitMinimum, bytes);
    }

    public static int GetParallelCount(IndexerPerformanceOptions options)
    {
        return GetParallelCount(options, GetDeviceInfoSnapshot());
    }

    public static int GetParallelCount(IndexerPerformanceOptions options, DeviceInfoSnapshot deviceInfo)
    {
        var defaultCount = GetParallelCount(options.Mode, deviceInfo);
        var count = DoTryGetPerfOptionMaximumContentParallel(options);
        var limited = Math.Min(defaultCount, count);
        // If the memory reading is unknown, defaultCount is -1 and the configured count is
        // returned. The fallback also applies when the memory-based count is 1. For example,
        // defaults of 1 with a configured count of 6 yield 6, while 8 and 4 yield 4.
        return limited > 1 ? limited : count;
    }

    private static int GetParallelCount(PerformanceMode perf, DeviceInfoSnapshot deviceInfo)
    {
        var memory = deviceInfo.AvailableOrTotalMemorySize(0.5f);
        var gb = memory.GigaBytes;
        if (gb <= 0)
        {
            // A value of -1 marks unknown memory, and callers must handle it rather than use it as
            // a count.
            return -1;
        }

        var suggestion = PerformanceModeUtility.GetConcurrencyFactor(perf);
        //还是得数字可以接受浮点数的，因为第三方可能调优的结果就是这个样子的。
        return (int)(Math.Round(gb, 0) * suggestion);
    }

    private static int ApplyIndexingResourceLimit(
        int parallelCount,
        IndexingContentResolveOptions resolveOptions,
        IndexerPerformanceOptions indexerOptions,
        DeviceInfoSnapshot deviceInfo,
        IReadOnlyList<IndexingResourceProfile> indexerResources)
    {
        var modelMemory = GetModelMemorySize(indexerResources);
        // Without a known model memory demand, the count passes through unchanged, including the
        // floor of 1 applied below.
        if (!modelMemory.HasValue) return parallelCount;

        var limit = Math.Min(parallelCount,
            GetMemoryCapacity(deviceInfo.AvailableOrTotalMemorySize(0.5f), modelMemory, indexerOptions.GetMemoryFactor()));

        if (resolveOptions.IncludesBody() || resolveOptions.IncludesHeader())
        {
            limit = Math.Min(limit, GetContentParallelLimit(resolveOptions, indexerOptions.Mode));
        }

        // The GPU cap applies only when a dedicated GPU memory size is known and some resource
        // requires a custom provider.
        if (deviceInfo != null && deviceInfo.GpuEnabled)
        {
            var gpu = deviceInfo.WorkGpu;
            if (gpu != null && gpu.DedicatedMemorySize.HasValue &&
                indexerResources.Any(x => x.SessionPolicy == IndexingResourceSessionPolicy.CustomProviderRequired))
            {
                limit = Math.Min(limit,
                    GetMemoryCapacity(deviceInfo.WorkGpu.DedicatedMemorySize, modelMemory, indexerOptions.GetMemoryFactor()));
            }
        }

        // Memory capacity is never below 1, but this final clamp keeps the result at 1 or more
        // even if the incoming count is lower.
        return Math.Max(1, limit);
    }

    private static MemorySize GetModelMemorySize(IReadOnlyList<IndexingResourceProfile> indexerResources)
    {
        // An empty resource list returns MemorySize.Zero.
        if (indexerResources.Count == 0)
        {
            return MemorySize.Zero;
        }

        long bytes = 0;
        for (int i = 0; i < indexerResources.Count; i++)
        {
            var size = indexerResources[i].AiModelMemorySize;
            if (size.HasValue)
            {
                // Resources without a model size add nothing, so the sum covers only the resources
                // that report one.
                bytes += size.Bytes;
            }
        }

        return MemorySize.FromByte(bytes);
    }

    private static int GetMemoryCapacity(MemorySize capacity, MemorySize demand, float memoryFactor)
    {
        if (!capacity.HasValue || !demand.HasValue)
        {
            return int.MaxValue;
        }

        // Only 75% of capacity is counted, and the factor is raised to at least 0.2. Example: 16
        // GB capacity, 4 GB demand and factor 1 gives 3. With factor 0.1 the clamp gives 0.6,
        // which floors to 0, and the result becomes 1.
        var count = (int)Math.Floor((double)(capacity.Bytes * 0.75f / demand.Bytes * Math.Max(0.2f, memoryFactor)));
        return Math.Max(1, count);
    }

    private static int GetContentParallelLimit(IndexingContentResolveOptions resolveOptions, PerformanceMode mode)
    {
        int count;
        switch (mode)
        {
            case PerformanceMode.Inherit:
            case PerformanceMode.Standard:
                count = 2;
                break;
            case PerformanceMode.Medium:
                count = 3;
                break;
            case PerformanceMode.High:
                count = 4;
                break;
            case PerformanceMode.Max:
                count = 6;
                break;
            default:
                count = 1;
                break;
        }

        // Resolving both body and header costs one slot, but never drops below 1. For example,
        // High gives 3.
        if (resolveOptions.IncludesBody() && resolveOptions.IncludesHeader())
        {
            return Math.Max(1, count - 1);
        }

        return count;
    }

    private static int DoTryGetPerfOptionMaximumContentParallel(IndexerPerformanceOptions perfOption)
    {
        if (PerformanceProfiles.HasCurrent())
        {
            // A current performance profile takes precedence over the ParallelCount in the passed
            // options.
            var op = PerformanceProfiles.Current();
            return op.GetParallelCount();
        }

        return perfOption.ParallelCount;
    }

    /// <summary>
    /// This is the lower bound for GetVariableRequirement's result when memory is known.
    /// </summary>
    private const int bodyResourceLimitMinimum = 16;
}
