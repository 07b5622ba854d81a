using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priravio;

internal abstract class Effects<TState>(IStore<TState> store) : IEffects<TState> where TState : class, new()
{
	protected readonly IStore<TState> Store = store;

	public static ActionHandler<TState> On<TAction>(Action<TAction> handler) where TAction : class
	{
		return new ActionHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler((TAction)context.Envelope.Payload);
		}));
	}

	public static ActionHandler<TState> On<TAction>(Action<TAction, TState> handler) where TAction : class
	{
		return new ActionHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler((TAction)context.Envelope.Payload, state);
		}));
	}

	public static ActionHandler<TState> On<TAction>(Action<ActionContext, TAction, TState> handler) where TAction : class
	{
		return new ActionHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler(context, (TAction)context.Envelope.Payload, state);
		}));
	}

	public static ActionHandler<TState> On<TAction>(Func<TAction, ValueTask?> handler)
	{
		return new ActionHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			_ = handler((TAction)context.Envelope.Payload);
		}));
	}

	public static ActionHandler<TState> On<TAction>(Func<TAction, TState, ValueTask?> handler) where TAction : class
	{
		return new ActionHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			_ = handler((TAction)context.Envelope.Payload, state);
		}));
	}

	public static ActionHandler<TState> On<TAction>(Func<ActionContext, TAction, TState, ValueTask?> handler) where TAction : class
	{
		return new ActionHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			_ = handler(context, (TAction)context.Envelope.Payload, state);
		}));
	}

	public abstract IEnumerable<ActionHandler<TState>> GetHandlers();
}
