/*
 * Stores batches of text-span embeddings and, once more than 4000 spans have accumulated since the
 * last pass, optimizes the store's table. Deletes are forwarded to the store, some through its
 * IEntityStore interface.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.AI.Semantic;

internal class TextSpanEmbeddingIndexer<TKnowledge> : ITextSpanIndexer<TKnowledge>
    where TKnowledge : IKnowledge
{
    /// <summary>
    /// Static, so optimizations run one at a time across indexers of the same TKnowledge.
    /// </summary>
    private static readonly SemaphoreSlim OptimizeLock = new SemaphoreSlim(1);
    private readonly TextSpanEmbeddingStore<TKnowledge> store;
    private ILogger logger;
    private int pendingCount;

    public TextSpanEmbeddingIndexer(
        TextSpanEmbeddingStore<TKnowledge> store,
        ILogger<TextSpanEmbeddingIndexer<TKnowledge>> logger
    )
    {
        this.store = store;
        this.logger = logger;
    }

    public async Task IndexAsync(TextSpanBatch batch)
    {
        await store.IndexAsync(batch);

        // Example: 3900 pending plus a 150-span batch gives 4050, passing 4000, so the table is
        // optimized.
        if (Interlocked.Add(ref pendingCount, batch.GetSpans().Count) <= 4000)
            return;

        // Failures are only logged, since the batch is already stored.
        try
        {
            await OptimizeTableAsync();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "OptimizeTableAsync error: {Message}", ex.Message);
        }
    }

    public Task DeleteKnowledgeAsync(string knowledgeId) =>
        store.DeleteKnowledgeAsync(knowledgeId);

    private async Task OptimizeTableAsync()
    {
        await OptimizeLock.WaitAsync();

        try
        {
            await ((IEntityStore<string, TextSpanEmbedding>)store).OptimizeAsync();
        }
        finally
        {
            OptimizeLock.Release();
        }

        // Reached only if optimizing succeeded; otherwise the count stays high and the next batch
        // retries.
        Interlocked.Exchange(ref pendingCount, 0);
    }

    public Task<int> DeleteAsync(params IEnumerable<string> ids) =>
        ((IEntityStore<string, TextSpanEmbedding>)store).DeleteAsync(ids);

    public Task<int> DeleteSourcesAsync(params IEnumerable<string> sourceIds) =>
        store.DeleteSourcesAsync(sourceIds);

    public Task<int> DeleteAsync<TItem>(TItem item)
        where TItem : IKnowledge
    {
        return ((IEntityStore<string, TextSpanEmbedding>)store).DeleteAsync(new[] { item.Id });
    }
}
