/*
 * Public fields that carry one action's dispatch through a store of state T0, from incoming
 * envelope to new state.
 */
using System;
using System.Threading;
using Priravio;
using Priravio.Redux;

internal class DispatchState<T0>
{
	public ActionEnvelope Envelope;

	public object Action;

	public Type ActionClrType;

	public ActionType ActionType;

	public IDispatcher Dispatcher;

	public T0 NewState;

	public EffectDispatchContext Context;

	public CancellationToken CancellationToken;

	public StateSnapshot<T0> PreviousSnapshot;
}
