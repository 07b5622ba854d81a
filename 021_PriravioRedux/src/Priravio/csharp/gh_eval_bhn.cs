using System;
using System.Threading;

internal class EffectDispatchContext
{
	public gh_eval_bhw Context;

	public gh_eval_bg1 Action;

	public CancellationToken CancellationToken;

	public EffectDispatchContext(gh_eval_bhw context, gh_eval_bg1 action, CancellationToken cancellationToken)
	{
		Context = context;
		Action = action;
		CancellationToken = cancellationToken;
	}
}
