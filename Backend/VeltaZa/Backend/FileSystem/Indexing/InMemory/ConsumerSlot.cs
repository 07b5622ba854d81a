using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem.Indexing.InMemory;

/// <summary>
/// Represents a slot used for accumulating and flushing document data during indexing.
/// </summary>
[DebuggerDisplay("HasFlushed = {HasFlushed}, IsDisposed = {IsDisposed}, State = {State}, _isDisposed = {_isDisposed}")]
internal class ConsumerSlot : gh_eval_et, IDisposable {
    public readonly gh_eval_o9                          Accumulator;
    public readonly gh_eval_kn                          ExtractionState;
    public readonly Lucene.Net.Store.RAMDirectory       RamDirectory;
    private readonly gh_eval_je                         _indexingFactory;
    public            gh_eval_asr                       RawState;
    
    private bool _hasFlushed; // Indicates whether this <see cref="ConsumerSlot"/>'s partition has been flushed
    private bool _isDisposed; // Indicates whether this <see cref="ConsumerSlot"/> has been disposed
    
    /// <summary>
    /// Represents the indexing context factory used for creating and managing indexing contexts.
    /// </summary>
    public gh_eval_je IndexingFactory => _indexingFactory;

    /// <summary>
    /// Represents a consumer slot used within the indexing system.
    /// </summary>
    public ConsumerSlot(gh_eval_je indexingFactory, gh_eval_o9 accumulator, gh_eval_kn extractionState, Lucene.Net.Store.RAMDirectory ramDirectory) {
        _indexingFactory = indexingFactory;
        Accumulator = accumulator;
        ExtractionState = extractionState;
        RamDirectory = ramDirectory;
    }

    /// <summary>
    /// Handles exceptions that occur during asynchronous operations.
    /// </summary>
    /// <param name="ex">The exception that was raised.</param>
    /// <returns>A task that represents the handling operation.</returns>
    public Task HandleExceptionAsync(Exception ex) {
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public virtual Task FlushAsync() {
        // The disposed check comes first, so a disposed slot reports ObjectDisposedException even
        // if it was already flushed.
        if (_isDisposed)
            throw new ObjectDisposedException(GetType().FullName,
                "Consumer slot is Disposed, could not flush.");
        // A slot flushes at most once until Release clears the flag.
        if (_hasFlushed)
            throw new InvalidOperationException("Consumer partition has already been flushed.");

        // The flag is set before dz runs, so if dz throws the slot still counts as flushed until
        // Release.
        _hasFlushed = true; // Marks this partition as flushed
        Accumulator.dz();

        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public virtual void Reset() {
    }

    /// <inheritdoc />
    public virtual void Prepare() {
    }

    /// <inheritdoc />
    public virtual void Release() {
        // Release is not allowed after Dispose, so a disposed slot cannot be made flushable again.
        if (_isDisposed)
            throw new ObjectDisposedException(GetType().Name);
        _hasFlushed = false;
        Accumulator.eval_dw();
    }

    /// <inheritdoc />
    public virtual Task CompleteAsync() {
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public bool HasFlushed => _hasFlushed;
    
    /// <inheritdoc />
    public bool IsDisposed => _isDisposed;

    /// <inheritdoc />
    public virtual void Dispose() {
        // Repeated Dispose calls do nothing.
        if (IsDisposed)
            return;
        Accumulator.Dispose();
        // Set only after the accumulator is disposed, so if that throws, a later Dispose tries
        // again.
        _isDisposed = true;
    }
}
