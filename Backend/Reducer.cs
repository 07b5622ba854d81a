/*
 * Turns a typed two-argument reducer into a ReducerHandler keyed by the action's runtime type,
 * using a private handler whose Reduce method takes a context and an untyped action.
 */
using System;

#pragma warning disable CS1591

internal static class Reducer
{
    public static ReducerHandler<TState> On<TAction, TState>(Func<TState, TAction, TState> reducer)
        where TAction : class where TState : class
    {
        var handler = new Handler<TAction, TState>();
        handler.Reducer = reducer;
        return new ReducerHandler<TState>(typeof(TAction), handler.Reduce);
    }

    private sealed class Handler<TAction, TState> where TAction : class where TState : class
    {
        public Func<TState, TAction, TState> Reducer;

        /// <summary>
        /// Ignores the context and casts the action; an object that is not a TAction throws
        /// InvalidCastException.
        /// </summary>
        internal TState Reduce(TState state, EffectDispatchContext context, object action) =>
            this.Reducer.Invoke(state, (TAction)action);
    }
}

#pragma warning restore CS1591
