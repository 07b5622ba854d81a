using System;
using System.Threading;

internal class EffectDispatchContext
{
	public gh_eval_bhw eval_a;

	public gh_eval_bg1 eval_b;

	public CancellationToken eval_c;

	public EffectDispatchContext(gh_eval_bhw context, gh_eval_bg1 action, CancellationToken cancellationToken)
	{
		eval_a = context;
		eval_b = action;
		eval_c = cancellationToken;
	}
}
