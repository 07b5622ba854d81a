/*
 * Streams results for the files in a job's directory. It queries the directory's entries, hands
 * them to a batching helper with a batch size of 500, wraps each batch with the job state and the
 * shared data session, and yields what the subclass's ProcessBatch returns.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VeltaZa.Backend.FileSystem.FileCrud.Repositories;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.FileSystem;

internal abstract class DirectoryBatchProcessorBase<TState, TResult> : ProcessorBase<TState, TResult>
	where TState : DirectoryJobState
{
	protected readonly Priravio.Data.ISession DataAccess;
	private ISqlDialect _context;
	public DirectoryBatchProcessorBase(NHibernate.IStatelessSession session, ISqlDialect context)
	{
		_context = context;
		// The wrapped stateless session is kept in DataAccess and passed to every batch.
		DataAccess = SessionWrapperFactory.WrapStateless(session);
	}
	public override IAsyncEnumerable<TResult> Process(TState state)
	{
		return ProcessCore(state);
		// As an async iterator, this local function runs the query only once a caller starts
		// enumerating.
		async IAsyncEnumerable<TResult> ProcessCore(TState current)
		{
			// The total count is discarded.
			var (entries, _) = await FileEntryQueries.QueryWithCountAsync(current.Directory, DataAccess, _context, null);
			await foreach (var result in EnumerableBatching.SelectManyInBatchesAsync<EntityFileSystem, TResult>(entries, batch =>
			{
				var batchState = new DirectoryJobBatch<TState, TResult>(current, batch, DataAccess);
				return ProcessBatch(batchState);
			}, 500))
			{
				yield return result;
			}
		}
	}
}
