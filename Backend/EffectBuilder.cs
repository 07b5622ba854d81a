/*
 * Adapts effect callbacks of six shapes into EffectHandler instances keyed by the ActionType of
 * TAction. Each overload stores the callback in a small wrapper whose Invoke has the uniform
 * signature of state plus EffectDispatchContext, so every effect can be called the same way. When
 * invoked, the wrapper casts the envelope payload to TAction and forwards only the arguments that
 * callback's shape accepts.
 */
using System;
using System.Threading.Tasks;
using Priravio;
internal class EffectBuilder<TState> where TState : class, new()
{
    public EffectHandler<TState> a<TAction>(Action<TAction> handler)
    {
        // The wrapper captures the handler so its Invoke can be bound as a delegate of the common
        // signature; in this shape the state argument is dropped.
        var wrapper = new ActionHandler<TAction>();
        wrapper.Handler = handler;
        return new EffectHandler<TState>(new ActionType(typeof(TAction)), new Action<TState, EffectDispatchContext>(wrapper.Invoke));
    }

    public EffectHandler<TState> a<TAction>(Action<TState, TAction> handler)
    {
        var wrapper = new StateActionHandler<TAction>();
        wrapper.Handler = handler;
        return new EffectHandler<TState>(new ActionType(typeof(TAction)), new Action<TState, EffectDispatchContext>(wrapper.Invoke));
    }

    public EffectHandler<TState> a<TAction>(Action<TState, TAction, EffectDispatchContext> handler)
    {
        var wrapper = new StateActionContextHandler<TAction>();
        wrapper.Handler = handler;
        return new EffectHandler<TState>(new ActionType(typeof(TAction)), new Action<TState, EffectDispatchContext>(wrapper.Invoke));
    }

    /// <summary>
    /// Asynchronous overloads bind a Func returning ValueTask, so the callback's task is handed
    /// back to the caller rather than awaited here.
    /// </summary>
    public EffectHandler<TState> a<TAction>(Func<TAction, ValueTask> handler)
    {
        var wrapper = new AsyncActionHandler<TAction>();
        wrapper.Handler = handler;
        return new EffectHandler<TState>(new ActionType(typeof(TAction)), new Func<TState, EffectDispatchContext, ValueTask>(wrapper.Invoke));
    }

    public EffectHandler<TState> a<TAction>(Func<TState, TAction, ValueTask> handler)
    {
        var wrapper = new AsyncStateActionHandler<TAction>();
        wrapper.Handler = handler;
        return new EffectHandler<TState>(new ActionType(typeof(TAction)), new Func<TState, EffectDispatchContext, ValueTask>(wrapper.Invoke));
    }

    /// <summary>
    /// Like the synchronous three-argument form, but the returned ValueTask lets the caller await
    /// the effect's completion.
    /// </summary>
    public EffectHandler<TState> a<TAction>(Func<TState, TAction, EffectDispatchContext, ValueTask> handler)
    {
        var wrapper = new AsyncStateActionContextHandler<TAction>();
        wrapper.Handler = handler;
        return new EffectHandler<TState>(new ActionType(typeof(TAction)), new Func<TState, EffectDispatchContext, ValueTask>(wrapper.Invoke));
    }

    private sealed class ActionHandler<TAction>
    {
        public Action<TAction> Handler;

        internal void Invoke(TState state, EffectDispatchContext context)
        {
            // A payload that is not a TAction, or a null payload when TAction is a value type,
            // makes this cast throw.
            Handler((TAction)context.Envelope.Payload);
        }
    }

    private sealed class StateActionHandler<TAction>
    {
        public Action<TState, TAction> Handler;

        internal void Invoke(TState state, EffectDispatchContext context)
        {
            Handler(state, (TAction)context.Envelope.Payload);
        }
    }

    private sealed class StateActionContextHandler<TAction>
    {
        public Action<TState, TAction, EffectDispatchContext> Handler;

        internal void Invoke(TState state, EffectDispatchContext context)
        {
            // The context is forwarded too, so the callback can read the envelope or other
            // dispatch data itself.
            Handler(state, (TAction)context.Envelope.Payload, context);
        }
    }

    private sealed class AsyncActionHandler<TAction>
    {
        public Func<TAction, ValueTask> Handler;

        internal ValueTask Invoke(TState state, EffectDispatchContext context)
        {
            return Handler((TAction)context.Envelope.Payload);
        }
    }

    private sealed class AsyncStateActionHandler<TAction>
    {
        public Func<TState, TAction, ValueTask> Handler;

        internal ValueTask Invoke(TState state, EffectDispatchContext context)
        {
            return Handler(state, (TAction)context.Envelope.Payload);
        }
    }

    private sealed class AsyncStateActionContextHandler<TAction>
    {
        public Func<TState, TAction, EffectDispatchContext, ValueTask> Handler;

        internal ValueTask Invoke(TState state, EffectDispatchContext context)
        {
            return Handler(state, (TAction)context.Envelope.Payload, context);
        }
    }
}
