using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ActionContext = global::EffectDispatchContext;

namespace Priravio;

internal abstract class Effects<TState>(IStore<TState> store) : IEffectHandlerProvider<TState> where TState : class, new()
{
	protected readonly IStore<TState> Store = store;

	public static EffectHandler<TState> On<TAction>(Action<TAction> handler) where TAction : class
	{
		return new EffectHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler((TAction)context.Envelope.Payload);
		}));
	}

	public static EffectHandler<TState> On<TAction>(Action<TAction, TState> handler) where TAction : class
	{
		return new EffectHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler((TAction)context.Envelope.Payload, state);
		}));
	}

	public static EffectHandler<TState> On<TAction>(Action<ActionContext, TAction, TState> handler) where TAction : class
	{
		return new EffectHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			handler(context, (TAction)context.Envelope.Payload, state);
		}));
	}

	public static EffectHandler<TState> On<TAction>(Func<TAction, ValueTask?> handler)
	{
		return new EffectHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			var _ = handler((TAction)context.Envelope.Payload);
		}));
	}

	public static EffectHandler<TState> On<TAction>(Func<TAction, TState, ValueTask?> handler) where TAction : class
	{
		return new EffectHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			var _ = handler((TAction)context.Envelope.Payload, state);
		}));
	}

	public static EffectHandler<TState> On<TAction>(Func<ActionContext, TAction, TState, ValueTask?> handler) where TAction : class
	{
		return new EffectHandler<TState>(typeof(TAction), new Action<TState, ActionContext>((state, context) =>
		{
			var _ = handler(context, (TAction)context.Envelope.Payload, state);
		}));
	}

	public abstract IEnumerable<EffectHandler<TState>> GetEffects();
}
