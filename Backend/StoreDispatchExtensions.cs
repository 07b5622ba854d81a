/*
 * Sends actions to an asynchronous store with an IDispatcher as the sender. The Dispatch overloads
 * block on the task and return its result, passing either a null sender or the one given. The
 * DispatchAsync overloads first resolve the dispatcher from a scope or a service provider. Actions
 * typed as IScopedDispatchAction go through eval_p3 and all others through eval_p4, and no
 * overload passes a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Redux;

internal static class StoreDispatchExtensions {
    public static TState Dispatch<TState>(this IAsyncStore<TState> store, object action) where TState : class, new() {
        // GetAwaiter().GetResult() blocks the calling thread and rethrows the task's exception
        // itself rather than wrapping it in an AggregateException.
        return store.eval_p4(action, null, default(CancellationToken)).GetAwaiter().GetResult();
    }

    public static TState Dispatch<TState>(this IAsyncStore<TState> store, IDispatcher sender, object action)
        where TState : class, new() {
        return store.eval_p4(action, sender, default(CancellationToken)).GetAwaiter().GetResult();
    }

    public static Task<TState> DispatchAsync<TState>(this IAsyncStore<TState> store, IServiceScope scope, object action)
        where TState : class, new() {
        return store.eval_p4(action, ServiceLookupHelper.GetRequiredService<IDispatcher>(scope), default(CancellationToken));
    }

    /// <summary>
    /// Because TAction is generic, an action whose static type implements IScopedDispatchAction
    /// picks this overload. If it is typed as object, the eval_p4 overload above is chosen.
    /// </summary>
    public static Task<TState> DispatchAsync<TState, TAction>(this IAsyncStore<TState> store, IServiceScope scope, TAction action)
        where TState : class, new() where TAction : IScopedDispatchAction {
        return store.eval_p3(action, ServiceLookupHelper.GetRequiredService<IDispatcher>(scope), default(CancellationToken));
    }

    public static Task<TState> DispatchAsync<TState>(this IAsyncStore<TState> store, IServiceProvider services, object action)
        where TState : class, new() {
        // GetRequiredService throws InvalidOperationException when no IDispatcher is registered,
        // so the store is never reached.
        return store.eval_p4(action, services.GetRequiredService<IDispatcher>(), default(CancellationToken));
    }

    public static Task<TState> DispatchAsync<TState, TAction>(this IAsyncStore<TState> store, IServiceProvider services,
        TAction action)
        where TState : class, new() where TAction : IScopedDispatchAction {
        return store.eval_p3(action, services.GetRequiredService<IDispatcher>(), default(CancellationToken));
    }
}
