/*
 * Instance-based counterpart of the static On factories. Each On call wraps a typed reducer in a
 * private handler and returns a ReducerHandler keyed by typeof(TAction). The builder holds no
 * fields, so one instance can build any number of handlers in any order.
 */
using System;
using System.Threading.Tasks;

#pragma warning disable CS1591

internal class ReducerBuilder<TState> where TState : class, new()
{
    public ReducerBuilder()
    {
    }

    public ReducerHandler<TState> On<TAction>(Func<TState, TAction, EffectDispatchContext, TState> reducer) where TAction : class
    {
        var handler = new ContextHandler<TAction>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }

    public ReducerHandler<TState> On<TAction>(Func<TState, TAction, TState> reducer) where TAction : class
    {
        var handler = new SimpleHandler<TAction>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }

    /// <summary>
    /// TAction has no class constraint here; for a value type the cast in Reduce unboxes, so the
    /// boxed action must be exactly that type.
    /// </summary>
    public ReducerHandler<TState> On<TAction>(Func<TState, TAction, EffectDispatchContext, ValueTask<TState>> reducer)
    {
        var handler = new AsyncContextHandler<TAction>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }

    private sealed class ContextHandler<TAction> where TAction : class
    {
        public Func<TState, TAction, EffectDispatchContext, TState> Reducer;
        
        /// <summary>
        /// Casts the action, then passes the context as the reducer's third argument.
        /// </summary>
        internal TState Reduce(TState state, EffectDispatchContext context, object action) => 
            this.Reducer.Invoke(state, (TAction)action, context);
    }

    private sealed class SimpleHandler<TAction> where TAction : class
    {
        public Func<TState, TAction, TState> Reducer;

        /// <summary>
        /// The context argument is ignored; only state and action reach the reducer.
        /// </summary>
        internal TState Reduce(TState state, EffectDispatchContext context, object action) =>
            this.Reducer.Invoke(state, (TAction)action);
    }

    private sealed class AsyncContextHandler<TAction>
    {
        public Func<TState, TAction, EffectDispatchContext, ValueTask<TState>> Reducer;

        /// <summary>
        /// Returns the reducer's ValueTask without awaiting it.
        /// </summary>
        internal ValueTask<TState> Reduce(TState state, EffectDispatchContext context, object action) =>
            this.Reducer.Invoke(state, (TAction)action, context);
    }
}

#pragma warning restore CS1591
