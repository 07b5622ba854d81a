using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ActionContext = global::EffectDispatchContext;

namespace Priravio;

internal abstract class Effects<TState>(gh_eval_bhz<TState> store) : gh_eval_bgy<TState> where TState : class, new()
{
	protected readonly gh_eval_bhz<TState> Store = store;

	public static gh_eval_bgz<TState> On<TAction>(Action<TAction> handler) where TAction : class
	{
		return new gh_eval_bgz<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler((TAction)context.eval_b.eval_a);
		}));
	}

	public static gh_eval_bgz<TState> On<TAction>(Action<TAction, TState> handler) where TAction : class
	{
		return new gh_eval_bgz<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler((TAction)context.eval_b.eval_a, state);
		}));
	}

	public static gh_eval_bgz<TState> On<TAction>(Action<ActionContext, TAction, TState> handler) where TAction : class
	{
		return new gh_eval_bgz<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler(context, (TAction)context.eval_b.eval_a, state);
		}));
	}

	public static gh_eval_bgz<TState> On<TAction>(Func<TAction, ValueTask?> handler)
	{
		return new gh_eval_bgz<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			var _ = handler((TAction)context.eval_b.eval_a);
		}));
	}

	public static gh_eval_bgz<TState> On<TAction>(Func<TAction, TState, ValueTask?> handler) where TAction : class
	{
		return new gh_eval_bgz<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			var _ = handler((TAction)context.eval_b.eval_a, state);
		}));
	}

	public static gh_eval_bgz<TState> On<TAction>(Func<ActionContext, TAction, TState, ValueTask?> handler) where TAction : class
	{
		return new gh_eval_bgz<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			var _ = handler(context, (TAction)context.eval_b.eval_a, state);
		}));
	}

	public abstract IEnumerable<gh_eval_bgz<TState>> eval_dn();
}
