using System;
using System.Threading;

internal class gh_eval_bhr<T0>
{
	public gh_eval_bg1 eval_a;

	public object eval_b;

	public Type eval_c;

	public gh_eval_bgw eval_d;

	public gh_eval_bhw eval_e;

	public T0 eval_f;

	public EffectDispatchContext eval_g;

	public CancellationToken eval_h;

	public gh_eval_bil<T0> eval_i;
}
