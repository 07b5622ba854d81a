using System;
using System.Threading;
using Priravio;
using Priravio.Redux;

internal class DispatchState<T0>
{
	public ActionEnvelope eval_a;

	public object eval_b;

	public Type eval_c;

	public ActionType eval_d;

	public IDispatcher eval_e;

	public T0 eval_f;

	public EffectDispatchContext eval_g;

	public CancellationToken eval_h;

	public StateSnapshot<T0> eval_i;
}
