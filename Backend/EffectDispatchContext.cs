/*
 * Carries the dispatcher, envelope and cancellation token an effect runs with, in public mutable
 * fields set by the constructor.
 */
using System;
using System.Threading;
using Priravio;
using Priravio.Redux;

internal class EffectDispatchContext
{
	public IDispatcher Dispatcher;

	public ActionEnvelope Envelope;

	public CancellationToken CancellationToken;

	public EffectDispatchContext(IDispatcher context, ActionEnvelope action, CancellationToken cancellationToken)
	{
		Dispatcher = context;
		Envelope = action;
		CancellationToken = cancellationToken;
	}
}
