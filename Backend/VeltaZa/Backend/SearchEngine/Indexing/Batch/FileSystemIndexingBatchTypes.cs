/*
 * Holds per-entity indexing work and groups it into batches that are handed to a processing
 * callback on release. Building a TransactionalBatch links every item to it and sets each item's
 * BatchId. Release, or Dispose, unlinks the items, passes the list to the callback and then drops
 * the list and callback.
 */
using System;
using System.Collections.Generic;
using Priravio.Diagnostics;
using VeltaZa.Backend.Indexing;
using VeltaZa.Chunk;
using VeltaZa.Entity;

namespace VeltaZa.Backend.SearchEngine.Indexing.Batch;

internal sealed class BatchItem<TEntity, TIndexSchema>
    where TEntity : class, IEntity
{
    public required TEntity Entity { get; init; }
    public required IndexingOperation Operation { get; init; }
    public required IChunk<IEntity> Chunk { get; init; }
    public required EntityLocation Location { get; init; }
    public required IndexingContext Context { get; init; }
    public required TIndexSchema IndexSchema { get; init; }

    public TransactionalBatch<TEntity, TIndexSchema>? Batch { get; set; }

    public int BatchId { get; set; }

    public int Offset { get; set; }

    public object? State { get; set; }

    /// <summary>
    /// Shifts the stored position by Offset, for example position 5 with offset 2 gives 7; a
    /// negative position stays -1 whatever the offset is.
    /// </summary>
    public int GetAdjustedPosition()
    {
        if (Location.Position >= 0)
        {
            return Location.Position + Offset;
        }
        return -1;
    }

    /// <summary>
    /// Chunk must be an EntityChunk or the cast throws; the offset grows by how much the metadata
    /// count changed, so 3 entries before and 5 now adds 2.
    /// </summary>
    public void AdjustOffset(int previousCount)
    {
        Offset += ((EntityChunk)Chunk).Metadata.Count - previousCount;
    }
}

internal sealed class TransactionalBatch<TEntity, TIndexSchema> : IDisposable
    where TEntity : class, IEntity
{
    private List<BatchItem<TEntity, TIndexSchema>>? _items;
    private Action<List<BatchItem<TEntity, TIndexSchema>>>? _processBatch;
    private readonly int _batchId;
    private readonly IndexingOperation _operation;
    private readonly IndexingSession _session;
    private readonly FileSystemIndexingBatchQueue _batcher;
    private object? _state;

    public TransactionalBatch(
        int batchId,
        IndexingOperation operation,
        IndexingSession session,
        List<BatchItem<TEntity, TIndexSchema>> items,
        FileSystemIndexingBatchQueue batcher,
        Action<List<BatchItem<TEntity, TIndexSchema>>> processBatch)
    {
        _batchId = batchId;
        _operation = operation;
        _session = session;
        _items = items;
        _batcher = batcher;
        _processBatch = processBatch;
        // Back-links let each item reach its batch and id until Release clears them.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Batch = this;
            items[i].BatchId = batchId;
        }
    }

    public int BatchId => _batchId;

    public IndexingOperation Operation => _operation;

    public IndexingSession Session => _session;

    public IReadOnlyList<BatchItem<TEntity, TIndexSchema>> Items => Assertion.NotNull(_items);

    public FileSystemIndexingBatchQueue Batcher => _batcher;

    public object? State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    public void Release()
    {
        State = null;
        // A second Release finds these null and returns, so the callback does not run twice.
        if (_items == null || _processBatch == null)
        {
            return;
        }
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].Batch = null;
            _items[i].BatchId = 0;
        }
        // Items are unlinked before the callback runs, so it sees them with no Batch and a BatchId
        // of 0.
        _processBatch(_items);
        _items = null;
        _processBatch = null;
    }

    /// <summary>
    /// Disposing the batch, as at the end of a using block, processes it through Release.
    /// </summary>
    public void Dispose()
    {
        Release();
    }
}
