/*
 * Implements an asynchronous store in which each dispatched action is first reduced into a new
 * state, then handed to the reactors and observers registered for its runtime type. A state can
 * come from a generator carried by a state-update action or from the reducers registered for the
 * action's type. Every public entry point funnels into the private DispatchAsync, which suspends a
 * dispatch scope owned by a different dispatcher and then runs DispatchAsyncCore. The core picks
 * one of three reduce paths: a replay loop on StoreException for one concurrency mode, a gate from
 * eval_mi when the store is queued and the call is not reentrant, or a direct reduce. Follow-up
 * actions returned by reactors are dispatched reentrantly and awaited before the next reactor
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Diagnostics;

namespace Priravio.Redux;

/// <summary>
/// 异步 store 基类。
/// action 先经 reducer（或生成器）归约出新状态，再依次调度 reactor 与 observer；
/// reactor 返回的后续 action 以重入方式继续调度。
/// </summary>
/// <typeparam name="T">Store 状态类型（引用类型）</typeparam>
internal class AsyncStore<T> : StoreBase<T>, IAsyncStore<T>, IStore<T>, IActionObservable, IDisposable, IStateReader<T>
    where T : class, new()
{
    /// <summary>
    /// Starts from a freshly constructed T, which the new() constraint permits.
    /// </summary>
    public AsyncStore() : base(new T(), StoreDispatchMode.b) { }

    public AsyncStore(T initialState, StoreDispatchMode mountDiagnosticMode = StoreDispatchMode.b)
        : base(null, initialState, mountDiagnosticMode) { }

    public AsyncStore(IEnumerable<ReducerHandler<T>>? plugins, T initialState, StoreDispatchMode mountDiagnosticMode = StoreDispatchMode.b)
        : base(plugins, initialState, mountDiagnosticMode) { }

    /// <summary>
    /// 不带 action 意图调度 action，等待执行完成后返回最终状态。
    /// </summary>
    public Task<T> DispatchAsync(object action, CancellationToken ct = default)
        => eval_p4(action, null, ct);

    /// <summary>
    /// 按给定意图调度强类型 action，等待执行完成后返回最终状态。
    /// 超时由调用方 CancellationToken 负责。
    /// </summary>
    public async Task<T> eval_p3<TAction>(TAction action, IDispatcher actionIntent, CancellationToken ct = default)
    {
        // Rejects null before the value is boxed to object and passed on.
        if (action is null) throw new ArgumentNullException(nameof(action));
        return await eval_p4(action, actionIntent, ct);
    }

    public async Task<T> eval_p4(object action, IDispatcher? actionIntent, CancellationToken ct = default)
    {
        // isReentrant is false, so a queued store gates this call, and with no generated action
        // the reducers registered for the action's type do the work.
        return await DispatchAsync(actionIntent, action, ct, false);
    }

    /// <summary>
    /// 在当前调度作用域内执行 action；作用域属于其他意图时先进入、结束后退出该作用域。
    /// </summary>
    private async Task<T> DispatchAsync(IDispatcher? actionIntent, object action, CancellationToken ct, bool isReentrant, IStateUpdateAction? generatedAction = null)
    {
        if (action is null)
            throw new ArgumentNullException(nameof(action));

        // With no active scope, or a scope already owned by this dispatcher, the action runs
        // directly inside it.
        var scope = GetDispatchScope();
        if (scope is null || ReferenceEquals(scope.Dispatcher, actionIntent))
        {
            return (await DispatchAsyncCore(actionIntent, action, ct, isReentrant, generatedAction)).State;
        }

        ((ISuspendableDispatchScope)scope).Suspend();
        // Otherwise the foreign scope is suspended for this dispatch, and the finally block calls
        // a() on it whether the core returns or throws.
        try
        {
            return (await DispatchAsyncCore(actionIntent, action, ct, isReentrant, generatedAction)).State;
        }
        finally
        {
            ((ISuspendableDispatchScope)scope).a();
        }
    }

    /// <summary>
    /// 基于源状态同步生成新状态并调度，等待执行完成后返回。
    /// </summary>
    public Task<T> UpdateAsync(Func<T, T> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a)
    {
        // The state-update action is itself the dispatched action here, so its runtime type drives
        // reactor and observer lookup.
        var generatedAction = StateUpdate.Create(generator, generatedExecutionMode);
        return DispatchAsync(actionIntent, generatedAction, default, false, generatedAction);
    }

    /// <summary>
    /// 以给定 action 为载荷，基于源状态同步生成新状态并调度，等待执行完成后返回。
    /// </summary>
    public Task<T> UpdateAsync<TAction>(TAction action, Func<T, T> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a)
    {
        if (action is null) throw new ArgumentNullException(nameof(action));
        var generatedAction = StateUpdate.Create(generator, action, generatedExecutionMode);
        // Here the caller's action is dispatched and the generator travels alongside, so handler
        // lookup uses the action's runtime type.
        return DispatchAsync(actionIntent, action, default, false, generatedAction);
    }

    /// <summary>
    /// 基于源状态与 action 同步生成新状态并调度，等待执行完成后返回。
    /// </summary>
    public Task<T> UpdateAsync<TAction>(TAction action, Func<T, TAction, T> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a)
    {
        if (action is null) throw new ArgumentNullException(nameof(action));
        var generatedAction = StateUpdate.Create(generator, action, generatedExecutionMode);
        return DispatchAsync(actionIntent, action, default, false, generatedAction);
    }

    /// <summary>
    /// 基于源状态异步生成新状态并调度，等待执行完成后返回。
    /// </summary>
    public Task<T> UpdateAsync(Func<T, Task<T>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a)
    {
        var generatedAction = StateUpdate.Create(generator, generatedExecutionMode);
        return DispatchAsync(actionIntent, generatedAction, default, false, generatedAction);
    }

    /// <summary>
    /// 以给定 action 为载荷，基于源状态异步生成新状态并调度，等待执行完成后返回。
    /// </summary>
    public Task<T> UpdateAsync<TAction>(TAction action, Func<T, Task<T>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a)
    {
        if (action is null) throw new ArgumentNullException(nameof(action));
        var generatedAction = StateUpdate.Create(generator, action, generatedExecutionMode);
        return DispatchAsync(actionIntent, action, default, false, generatedAction);
    }

    /// <summary>
    /// 基于源状态与 action 异步生成新状态并调度，等待执行完成后返回。
    /// </summary>
    public Task<T> UpdateAsync<TAction>(TAction action, Func<T, TAction, Task<T>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a)
    {
        if (action is null) throw new ArgumentNullException(nameof(action));
        var generatedAction = StateUpdate.Create(generator, action, generatedExecutionMode);
        return DispatchAsync(actionIntent, action, default, false, generatedAction);
    }

    /// <summary>
    /// 调度主流程：归约（含版本冲突重放或串行门控）→ reactor → observer。
    /// </summary>
    private async Task<ReduceResult<T>> DispatchAsyncCore(IDispatcher? actionIntent, object action, CancellationToken ct, bool isReentrant, IStateUpdateAction? generatedAction)
    {
        // Lookup uses the runtime type, not the static TAction.
        var actionType = action.GetType();
        var rawAction = generatedAction?.GetPayload();
        // A generator that carries a payload must carry the very object being dispatched; a
        // generator with no payload skips this check.
        if (rawAction != null)
        {
            Debug.Assert(ReferenceEquals(rawAction, action));
        }

        // Registered reducers are ignored whenever a generator is supplied, so the generator alone
        // produces the new state.
        var reducers = generatedAction != null
            ? null
            : GetHandlers<ReducerHandler<T>>(actionType, ReducerHandlers, ReducerHandlerCache);
        var requestContext = new EffectDispatchContext(actionIntent,
            new ActionEnvelope(new ActionType(actionType), action),
            ct);

        DispatchState<T> pluginContext;
        ReduceResult<T> result;
        if (reducers is { Length: > 0 } || generatedAction != null)
        {
            if (generatedAction != null && generatedAction.GetConcurrency() == StateUpdateConcurrency.eval_b)
            {
                // 版本冲突时基于最新状态重放，超过上限视为死循环
                var retryCount = 0;
                var stateRef = CurrentSnapshot;
                while (true)
                {
                    try
                    {
                        pluginContext = StoreBase<T>.CreateDispatchState(requestContext, stateRef);
                        result = await ExecuteReduceAsync(pluginContext, reducers, generatedAction);
                        break;
                    }
                    catch (StoreException ex)
                    {
                        // Each StoreException is treated as a version conflict: the assertion
                        // checks that the snapshot really moved, and the next attempt starts from
                        // the latest snapshot.
                        Assertion.Assert(stateRef.Version != Volatile.Read(ref CurrentSnapshot).Version);
                        stateRef = Volatile.Read(ref CurrentSnapshot);
                        // The comparison happens before the increment, so the 1st failure compares
                        // 0, the 101st compares 100 and throws; at most 100 replays follow the
                        // first attempt.
                        if (retryCount++ == 100)
                            throw new InvalidOperationException("StateVersionConflictDeadReplay " + ex.Message, ex);
                    }
                }
            }
            else if (!isReentrant && IsQueued)
            {
                // The gate comes from eval_mi; only non-reentrant calls wait on it, so reactor
                // follow-ups dispatched inside a gated call never wait on it.
                var gate = eval_mi(actionIntent, action);
                gate.WaitOne();
                // The snapshot is read only after WaitOne returns, so the reduce starts from
                // whatever the previous holder committed.
                pluginContext = StoreBase<T>.CreateDispatchState(requestContext, CurrentSnapshot);
                try
                {
                    result = await ExecuteReduceAsync(pluginContext, reducers, generatedAction);
                }
                finally
                {
                    // Set runs in finally so that a throwing reducer or generator does not leave
                    // the gate closed.
                    gate.Set();
                }
            }
            else
            {
                pluginContext = StoreBase<T>.CreateDispatchState(requestContext, CurrentSnapshot);
                result = await ExecuteReduceAsync(pluginContext, reducers, generatedAction);
            }

            // Raised only on the reduce paths, after ExecuteReduceAsync has returned and before
            // any reactor runs.
            RaiseBeforeChange(this, pluginContext);
        }
        else
        {
            // With no reducer and no generator the state passes through with applied count 0:
            // nothing is committed and RaiseBeforeChange is skipped, but reactors and observers
            // still run.
            var stateRef = CurrentSnapshot;
            pluginContext = StoreBase<T>.CreateDispatchState(requestContext, stateRef);
            result = new ReduceResult<T>(stateRef.State, 0);
        }

        var reactors = GetHandlers<MiddlewareHandler<T>>(actionType, MiddlewareHandlers, MiddlewareHandlerCache);
        if (reactors is { Length: > 0 })
        {
            await ReactAsync(pluginContext, reactors);
        }

        var observers = GetHandlers<EffectHandler<T>>(actionType, EffectHandlers, EffectHandlerCache);
        if (observers is { Length: > 0 })
        {
            await ObserveAsync(pluginContext, observers);
        }

        // Raised on every path, after all reactors, their follow-ups and observers have completed.
        RaiseAfterChange(this, pluginContext);
        return result;
    }

    /// <summary>
    /// 执行归约并发布新状态；状态有变化时通知。
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private async Task<ReduceResult<T>> ExecuteReduceAsync(DispatchState<T> pluginContext, ReducerHandler<T>[]? reducers, IStateUpdateAction? generatedAction)
    {
        // Actions whose type is the state-update value go through the static ReduceStateUpdate
        // instead of reducers or generators.
        var result = pluginContext.ActionType == StateUpdateActionType.Value
            ? StoreBase<T>.ReduceStateUpdate(pluginContext)
            : await ReduceAsync(pluginContext, reducers, generatedAction);

        var newState = result.State;
        Assertion.Debug(newState != null);
        pluginContext.NewState = newState;
        // An applied count of 0 leaves the stored snapshot untouched; a commit receives the
        // previous snapshot together with the envelope and the new state.
        if (result.AppliedCount > 0)
        {
            CommitState(pluginContext.PreviousSnapshot, in pluginContext.Envelope, newState);
        }

        return result;
    }

    /// <summary>
    /// 先应用生成器（若有），再依次执行同步或异步 reducer，返回新状态与应用次数。
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private async ValueTask<ReduceResult<T>> ReduceAsync(DispatchState<T> pluginContext, ReducerHandler<T>[]? reducers, IStateUpdateAction? generatedAction)
    {
        var appliedCount = 0;
        var state = pluginContext.PreviousSnapshot.State;
        // The generator runs first on the previous state and counts as one application.
        if (generatedAction is ISyncStateUpdateAction<T> generator)
        {
            state = generator.Apply(pluginContext.PreviousSnapshot.State);
            appliedCount++;
        }
        else if (generatedAction is IAsyncStateUpdateAction<T> asyncGenerator)
        {
            state = await asyncGenerator.ApplyAsync(pluginContext.PreviousSnapshot.State);
            appliedCount++;
        }

        // This branch always applies when a generator is supplied, because the core then passes
        // null reducers.
        if (reducers is not { Length: > 0 })
        {
            return new ReduceResult<T>(state, appliedCount);
        }

        // With no reducers registered on the store at all, the count is reported as 0, so nothing
        // is committed.
        if (ReducerHandlers is not { Length: > 0 })
        {
            return new ReduceResult<T>(state, 0);
        }

        foreach (var reducer in reducers)
        {
            // A reducer holding both delegates uses only the synchronous one; one with neither is
            // skipped and not counted. Example: three reducers, one with no delegate, give
            // appliedCount 2.
            if (reducer.Reduce != null)
            {
                state = reducer.Reduce.Invoke(state, pluginContext.Context, pluginContext.Action);
                appliedCount++;
            }
            else if (reducer.ReduceAsync != null)
            {
                state = await reducer.ReduceAsync.Invoke(state, pluginContext.Context, pluginContext.Action);
                appliedCount++;
            }
        }

        return new ReduceResult<T>(state, appliedCount);
    }

    /// <summary>
    /// 依次执行 reactor，并以重入方式调度其返回的后续 action。
    /// </summary>
    private async ValueTask ReactAsync(DispatchState<T> pluginContext, MiddlewareHandler<T>[]? reactors)
    {
        if (reactors is not { Length: > 0 })
        {
            return;
        }

        foreach (var reactor in reactors)
        {
            // When Handle is null, HandleAsync is invoked and awaited.
            var followUp = reactor.Handle != null
                ? reactor.Handle.Invoke(pluginContext.NewState, pluginContext.Context)
                : await reactor.HandleAsync.Invoke(pluginContext.NewState, pluginContext.Context);

            // A single Action takes precedence; Actions is consulted only when Action is null.
            if (followUp != null && followUp.Action != null)
            {
                StoreBase<T>.ThrowIfParentAction(pluginContext, followUp.Action);
                // The follow-up runs with isReentrant true, under the same dispatcher and token,
                // and its whole pipeline completes before the next follow-up or reactor; later
                // reactors still receive this dispatch's NewState.
                await DispatchAsync(pluginContext.Dispatcher, followUp.Action, pluginContext.CancellationToken, true);
            }
            else if (followUp?.Actions is { Length: > 0 } followUpActions)
            {
                foreach (var followUpAction in followUpActions)
                {
                    StoreBase<T>.ThrowIfParentAction(pluginContext, followUpAction);
                    await DispatchAsync(pluginContext.Dispatcher, followUpAction, pluginContext.CancellationToken, true);
                }
            }
        }
    }

    /// <summary>
    /// 依次通知 observer（同步优先，否则异步等待）。
    /// </summary>
    private async ValueTask ObserveAsync(DispatchState<T> pluginContext, EffectHandler<T>[]? observers)
    {
        if (observers is not { Length: > 0 })
        {
            return;
        }

        foreach (var observer in observers)
        {
            // The synchronous Handler is preferred; AsyncHandler is awaited only when Handler is
            // null.
            if (observer.Handler != null)
            {
                // Observers receive this dispatch's NewState, which may be older than the stored
                // snapshot once reactor follow-ups have committed.
                observer.Handler.Invoke(pluginContext.NewState, pluginContext.Context);
            }
            else
            {
                await observer.AsyncHandler.Invoke(pluginContext.NewState, pluginContext.Context);
            }
        }
    }
}
