/*
 * Contract for streaming results from a state, with subclasses supplying per-batch work.
 */
using System.Collections.Generic;

namespace VeltaZa.FileSystem;

internal abstract class ProcessorBase<TState, TResult>
{
	public abstract IAsyncEnumerable<TResult> Process(TState state);
	protected abstract IAsyncEnumerable<TResult> ProcessBatch(DirectoryJobBatch<TState, TResult> batch);
}
