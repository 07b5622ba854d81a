using System;
using System.Threading;
using Priravio;
using Priravio.Redux;

internal class EffectDispatchContext
{
	public IDispatcher eval_a;

	public ActionEnvelope eval_b;

	public CancellationToken eval_c;

	public EffectDispatchContext(IDispatcher context, ActionEnvelope action, CancellationToken cancellationToken)
	{
		eval_a = context;
		eval_b = action;
		eval_c = cancellationToken;
	}
}
