/*
 * Runs actions through a Redux-style store synchronously on the calling thread. Each public
 * Dispatch funnels into DispatchScoped, then DispatchCore, which reduces and commits the state,
 * then runs middleware and listeners matched to the action's runtime type. Middleware can return
 * follow-up actions, which are dispatched recursively as nested dispatches. Any handler that only
 * offers an asynchronous form fails with a StoreException instead of being awaited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Priravio.Diagnostics;

namespace Priravio.Redux;

internal class SyncStore<TState> : StoreBase<TState>, ISyncStore<TState>, IStore<TState>, IActionObservable, IDisposable, IStateReader<TState>
    where TState : class, new()
{
    /// <summary>
    /// Starts from a freshly constructed TState with no reducers and eval_a scheduling.
    /// </summary>
    public SyncStore():base(new TState(), StoreDispatchMode.eval_a) { }
    
    /// <summary>
    /// Chains with a null reducer list, so only handlers registered later through StoreBase can
    /// match.
    /// </summary>
    public SyncStore(TState defaultState, StoreDispatchMode scheduling = StoreDispatchMode.eval_a) : this(null, defaultState, scheduling){}
    
    public SyncStore(IEnumerable<ReducerHandler<TState>>? reducers, TState defaultState, StoreDispatchMode scheduling = StoreDispatchMode.eval_a) : base(reducers, defaultState, scheduling)
    {
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch(object action, CancellationToken ct = default)
    {
        // Passing null as the dispatcher means an ambient scope with a non-null dispatcher will be
        // suspended in DispatchScoped.
        return Dispatch(action, null, ct);
    }
    
    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch<TAction>(TAction action, IDispatcher? dispatcher = null, CancellationToken ct = default)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        // Boxes the action so it goes through the object overload, where its runtime type, not
        // TAction, selects the handlers.
        return Dispatch((object)action, dispatcher, ct);
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch(object action, IDispatcher? dispatcher = null, CancellationToken ct = default)
    {
        return DispatchScoped(action, dispatcher, ct, false, null);
    }

    private TState DispatchScoped(object action, IDispatcher? dispatcher, CancellationToken ct, bool nested, IStateUpdateAction? lambdaAction = null)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        TState newState;
        // The ambient scope is compared by reference with the caller's dispatcher. Only a
        // different dispatcher triggers Suspend, and its paired call in the finally block runs
        // even if DispatchCore throws.
        var scope = GetDispatchScope();
        if (scope != null && !ReferenceEquals(scope.Dispatcher, dispatcher))
        {
            ((ISuspendableDispatchScope)scope).Suspend();
            try
            {
                newState = DispatchCore(dispatcher, action, ct, nested, lambdaAction).State;
            }
            finally
            {
                ((ISuspendableDispatchScope)scope).a();
            }
        }
        else
        {
            newState = DispatchCore(dispatcher, action, ct, nested, lambdaAction).State;
        }

        return newState;
    }

    private ReduceResult<TState> DispatchCore(IDispatcher? dispatcher, object action, CancellationToken ct, bool nested, IStateUpdateAction? lambdaAction)
    {
        // The runtime type of the action is the key used for every reducer, middleware and
        // listener lookup below.
        var actionType = action.GetType();
        var rawAction = lambdaAction?.GetPayload();
        if (rawAction != null)
        {
            // The payload of a lambda update, when present, must be the same object passed as
            // action. The typed lambda overloads keep this by passing the same action to both.
            Debug.Assert(ReferenceEquals(rawAction, action));
        }

        // A lambda update replaces the registered reducers entirely, so reducers is null whenever
        // lambdaAction is set.
        var reducers = lambdaAction != null ? null : GetHandlers<ReducerHandler<TState>>(actionType, ReducerHandlers, ReducerHandlerCache);
        var context = new EffectDispatchContext(dispatcher, new ActionEnvelope(new ActionType(actionType), action), ct);

        DispatchState<TState> dispatchState;
        ReduceResult<TState> result;
        if ((reducers != null && reducers.Length > 0) || lambdaAction != null)
        {
            if (lambdaAction != null && lambdaAction.GetConcurrency() == StateUpdateConcurrency.eval_b)
            {
                // Optimistic retry: the reduce runs against a snapshot. A StoreException, such as
                // from a version conflict during commit, re-reads CurrentSnapshot and tries again.
                // Because attempts is compared before it is incremented, the 101st failure throws.
                var attempts = 0;
                var stateRef = CurrentSnapshot;
                while (true)
                {
                    try
                    {
                        dispatchState = CreateDispatchState(context, stateRef);
                        result = ExecuteReduceSync(dispatchState, reducers, lambdaAction);
                        break;
                    }
                    // 状态版本冲突时重放
                    catch (StoreException ex)
                    {
                        Assertion.Assert(stateRef.Version != Volatile.Read(ref CurrentSnapshot).Version);
                        stateRef = Volatile.Read(ref CurrentSnapshot);
                        if (attempts++ == 100)
                        {
                            throw new InvalidOperationException("StateVersionConflictDeadReplay " + ex.Message, ex);
                        }
                    }
                }
            }
            else if (!nested && IsQueued)
            {
                // Top-level dispatches in queued mode wait on the gate returned for this
                // dispatcher and action. It is released in finally, before effects run. Nested
                // dispatches from middleware skip the gate.
                var gate = eval_mi(dispatcher, action);
                gate.WaitOne();
                dispatchState = CreateDispatchState(context, CurrentSnapshot);
                try
                {
                    result = ExecuteReduceSync(dispatchState, reducers, lambdaAction);
                }
                finally
                {
                    gate.Set();
                }
            }
            else
            {
                var stateRef = CurrentSnapshot;
                dispatchState = CreateDispatchState(context, stateRef);
                result = ExecuteReduceSync(dispatchState, reducers, lambdaAction);
            }

            // Raised after the reduce and any commit, and only when some reducer or lambda was
            // present.
            RaiseBeforeChange(this, dispatchState);
        }
        else
        {
            var stateRef = CurrentSnapshot;
            dispatchState = CreateDispatchState(context, stateRef);
            // With nothing to reduce, the current state is returned with a count of 0, so nothing
            // is committed. Middleware and listeners still run.
            result = new ReduceResult<TState>(stateRef.State, 0);
        }

        // Effects and listeners run on every path, even when no reducer applied, and always see
        // dispatchState.NewState.
        var effects = GetHandlers<MiddlewareHandler<TState>>(actionType, MiddlewareHandlers, MiddlewareHandlerCache);
        if (effects != null && effects.Length > 0)
        {
            RunEffects(dispatchState, effects);
        }

        var listeners = GetHandlers<EffectHandler<TState>>(actionType, EffectHandlers, EffectHandlerCache);
        if (listeners != null && listeners.Length > 0)
        {
            NotifyListeners(dispatchState, listeners);
        }

        RaiseAfterChange(this, dispatchState);
        return result;
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch(Func<TState, TState> reducer, IDispatcher? dispatcher = null, StateUpdateConcurrency concurrency = StateUpdateConcurrency.eval_b)
    {
        // The lambda wrapper is itself the action here, so its type is what middleware and
        // listeners are matched against. The default concurrency eval_b selects the retry loop.
        var lambdaAction = StateUpdate.Create<TState>(reducer, concurrency);
        return DispatchScoped(lambdaAction, dispatcher, default, false, lambdaAction);
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch<TAction>(TAction action, Func<TState, TState> reducer, IDispatcher? dispatcher = null, StateUpdateConcurrency concurrency = StateUpdateConcurrency.eval_b)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        var lambdaAction = StateUpdate.Create<TState, TAction>(reducer, action, concurrency);
        // Unlike the Func-only overload, the caller's action is dispatched, so handlers keyed on
        // TAction still run while the lambda does the reducing.
        return DispatchScoped(action, dispatcher, default, false, lambdaAction);
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch<TAction>(TAction action, Func<TState, TAction, TState> reducer, IDispatcher? dispatcher = null, StateUpdateConcurrency concurrency = StateUpdateConcurrency.eval_b)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        var lambdaAction = StateUpdate.Create<TState, TAction>(reducer, action, concurrency);
        return DispatchScoped(action, dispatcher, default, false, lambdaAction);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private ReduceResult<TState> ExecuteReduceSync(DispatchState<TState> dispatchState, ReducerHandler<TState>[]? reducers, IStateUpdateAction? lambdaAction)
    {
        // Actions whose ActionType is Value are routed to ReduceStateUpdate. All other actions go
        // to Reduce with the matched reducers or the lambda.
        var result = dispatchState.ActionType == StateUpdateActionType.Value
            ? ReduceStateUpdate(dispatchState)
            : Reduce(dispatchState, reducers, lambdaAction);

        var newState = result.State;
        Assertion.Debug(newState != null);
        dispatchState.NewState = newState;
        // Commits only when at least one reducer or lambda actually ran. Otherwise the snapshot is
        // left unchanged and the returned state is just the previous one.
        if (result.AppliedCount > 0)
        {
            CommitState(dispatchState.PreviousSnapshot, in dispatchState.Envelope, newState);
        }

        return result;
    }

    /// <summary>
    /// 发起Reduce的结果
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private ReduceResult<TState> Reduce(DispatchState<TState> dispatchState, ReducerHandler<TState>[]? reducers, IStateUpdateAction? lambdaAction)
    {
        var count = 0;
        var state = dispatchState.PreviousSnapshot.State;
        // A synchronous lambda is applied first and counts as one application. An asynchronous one
        // is rejected because this store never awaits.
        if (lambdaAction is ISyncStateUpdateAction<TState> syncLambda)
        {
            state = syncLambda.Apply(dispatchState.PreviousSnapshot.State);
            count++;
        }
        else if (lambdaAction is IAsyncStateUpdateAction<TState>)
        {
            throw CreateAsyncNotSupportedException();
        }

        // Returns here with the lambda's count, since DispatchCore passes null reducers whenever a
        // lambda is present.
        if (reducers == null || reducers.Length == 0)
        {
            return new ReduceResult<TState>(state, count);
        }

        if (ReducerHandlers == null || ReducerHandlers.Length == 0)
        {
            // If the store has no registered reducers at all, the count is forced to 0, so
            // ExecuteReduceSync will not commit.
            return new ReduceResult<TState>(state, 0);
        }

        // Reducers run in array order, each receiving the previous one's output. For example, two
        // handlers with Reduce set yield a count of 2 and a commit. A handler with only
        // ReduceAsync aborts the whole dispatch before any commit.
        foreach (var reducer in reducers)
        {
            if (reducer.Reduce != null)
            {
                state = reducer.Reduce(state, dispatchState.Context, dispatchState.Action);
                count++;
            }
            else if (reducer.ReduceAsync != null)
            {
                throw CreateAsyncNotSupportedException();
            }
        }

        return new ReduceResult<TState>(state, count);
    }

    private static StoreException CreateAsyncNotSupportedException()
    {
        // Shared by reducers, middleware and listeners to reject async-only handlers with the same
        // message.
        return new StoreException(default, "Async Reduce actions are not supported in Sync mode", null);
    }

    private void NotifyListeners(DispatchState<TState> dispatchState, EffectHandler<TState>[]? listeners)
    {
        if (listeners == null || listeners.Length == 0)
        {
            return;
        }

        foreach (var listener in listeners)
        {
            // A listener without a synchronous Handler aborts the remaining listeners. The state
            // has already been committed by then.
            if (listener.Handler == null)
            {
                throw CreateAsyncNotSupportedException();
            }

            listener.Handler(dispatchState.NewState, dispatchState.Context);
        }
    }

    private void RunEffects(DispatchState<TState> dispatchState, MiddlewareHandler<TState>[]? effects)
    {
        if (effects == null || effects.Length == 0)
        {
            return;
        }

        foreach (var effect in effects)
        {
            // Handle is dereferenced with the null-forgiving operator. Only entries with
            // HandleAsync set are rejected explicitly.
            if (effect.HandleAsync != null)
            {
                throw CreateAsyncNotSupportedException();
            }

            var result = effect.Handle!(dispatchState.NewState, dispatchState.Context);
            // A single returned Action takes precedence, and Actions is consulted only when Action
            // is null. Each follow-up is checked by ThrowIfParentAction and then dispatched nested
            // with the same dispatcher and token, so it bypasses the queue gate and recurses
            // through this method.
            if (result != null && result.Action != null)
            {
                ThrowIfParentAction(dispatchState, result.Action);
                DispatchScoped(result.Action!, dispatchState.Dispatcher, dispatchState.CancellationToken, true, null);
            }
            else
            {
                var actions = result?.Actions;
                if (actions != null && actions.Length > 0)
                {
                    foreach (var followUp in actions)
                    {
                        ThrowIfParentAction(dispatchState, followUp);
                        DispatchScoped(followUp, dispatchState.Dispatcher, dispatchState.CancellationToken, true, null);
                    }
                }
            }
        }
    }
}
