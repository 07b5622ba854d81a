using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using VeltaZa.Backend.FileSystem.FileCrud.Repositories;

namespace VeltaZa.FileSystem;

internal abstract class DirectoryBatchProcessorBase<TState, TResult> : ProcessorBase<TState, TResult>
	where TState : gh_eval_axr
{
	protected readonly gh_eval_bkg DataAccess;
	private gh_eval_bg _context;
	public DirectoryBatchProcessorBase(NHibernate.IStatelessSession session, gh_eval_bg context)
	{
		_context = context;
		DataAccess = gh_eval_bky.eval_a(session);
	}
	public override IAsyncEnumerable<TResult> Process(TState state)
	{
		return ProcessCore(state);
		async IAsyncEnumerable<TResult> ProcessCore(TState current)
		{
			var (entries, _) = await FileEntryQueries.QueryWithCountAsync(current.Directory, DataAccess, _context, (Expression<Func<gh_eval_awk, bool>>)null);
			await foreach (var result in EnumerableBatching.eval_a<gh_eval_awk, TResult>(entries, batch =>
			{
				var batchState = new gh_eval_ayc<TState, TResult>(current, batch, DataAccess);
				return ProcessBatch(batchState);
			}, 500))
			{
				yield return result;
			}
		}
	}
}
