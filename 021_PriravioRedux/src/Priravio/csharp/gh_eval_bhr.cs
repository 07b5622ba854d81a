using System;
using System.Threading;

internal class EffectDispatchState<T0>
{
	public gh_eval_bg1 Action;

	public object Payload;

	public Type PayloadType;

	public gh_eval_bgw ActionType;

	public gh_eval_bhw Context;

	public T0 State;

	public EffectDispatchContext DispatchContext;

	public CancellationToken CancellationToken;

	public gh_eval_bil<T0> Handler;
}
