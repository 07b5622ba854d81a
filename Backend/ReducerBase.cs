/*
 * Base class for one state type's reducer set. A subclass lists its handlers through GetReducers
 * and builds each one with a static On overload. Each overload stores the typed function in a
 * small private handler object. It then returns a ReducerHandler that pairs typeof(TAction) with
 * that object's Reduce method, which takes the state, a context and an untyped action.
 */
using System;
using System.Collections.Generic;

internal abstract class ReducerBase<TState> : IReducerHandlerProvider<TState> where TState : class, new()
{
    /// <summary>
    /// Implements the provider interface; each handler returned is expected to come from one of the
    /// On overloads below.
    /// </summary>
    public abstract IEnumerable<ReducerHandler<TState>> GetReducers();

    #pragma warning disable CS1591
    /// <summary>
    /// Use this overload when the reducer needs the dispatch context, which Reduce passes on as the
    /// third argument.
    /// </summary>
    public static ReducerHandler<TState> On<TAction>(Func<TState, TAction, EffectDispatchContext, TState> reducer) where TAction : class
    {
        var handler = new ContextHandler<TAction>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }

    /// <summary>
    /// Asynchronous variant: Reduce returns a ValueTask, so the caller must await it before it has
    /// the new state.
    /// </summary>
    public static ReducerHandler<TState> On<TAction>(Func<TState, TAction, EffectDispatchContext, System.Threading.Tasks.ValueTask<TState>> reducer)
        where TAction : class
    {
        var handler = new AsyncContextHandler<TAction>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }

    /// <summary>
    /// Use this overload for reducers that need only the state and the action; the context is
    /// dropped.
    /// </summary>
    public static ReducerHandler<TState> On<TAction>(Func<TState, TAction, TState> reducer) where TAction : class
    {
        var handler = new SimpleHandler<TAction>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }
    #pragma warning restore CS1591

    private sealed class ContextHandler<TAction> where TAction : class
    {
        public Func<TState, TAction, EffectDispatchContext, TState> Reducer;

        #pragma warning disable CS1591
        /// <summary>
        /// The cast restores the type recorded by typeof(TAction) in On; an object of another type
        /// throws InvalidCastException, while null passes through to the reducer.
        /// </summary>
        internal TState Reduce(TState state, EffectDispatchContext context, object action) => 
            Reducer.Invoke(state, (TAction)action, context);
        #pragma warning restore CS1591
    }

    private sealed class AsyncContextHandler<TAction> where TAction : class
    {
        public Func<TState, TAction, EffectDispatchContext, System.Threading.Tasks.ValueTask<TState>> Reducer;

        #pragma warning disable CS1591
        internal System.Threading.Tasks.ValueTask<TState> Reduce(TState state, EffectDispatchContext context, object action) => 
            this.Reducer.Invoke(state, (TAction)action, context);
        #pragma warning restore CS1591
    }

    private sealed class SimpleHandler<TAction> where TAction : class
    {
        public Func<TState, TAction, TState> Reducer;
        
        #pragma warning disable CS1591
        internal TState Reduce(TState state, EffectDispatchContext context, object action) => 
            this.Reducer.Invoke(state, (TAction)action);
        #pragma warning restore CS1591
    }
}
