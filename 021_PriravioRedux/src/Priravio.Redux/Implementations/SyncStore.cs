using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Priravio.Diagnostics;

namespace Priravio.Redux;

internal class SyncStore<TState> : StoreBase<TState>, ISyncStore<TState>, IStore<TState>, IStore, IDisposable, IReadOnlyStore<TState>
    where TState : class, new()
{
    public SyncStore():base(new TState(), DispatchScheduling.Direct) { }
    
    public SyncStore(TState defaultState, DispatchScheduling scheduling = DispatchScheduling.Direct) : this(null, defaultState, scheduling){}
    
    public SyncStore(IEnumerable<IReducer<TState>>? reducers, TState defaultState, DispatchScheduling scheduling = DispatchScheduling.Direct) : base(reducers, defaultState, scheduling)
    {
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch(object action, CancellationToken ct = default)
    {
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

        return Dispatch((object)action, dispatcher, ct);
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch(object action, IDispatcher? dispatcher = null, CancellationToken ct = default)
    {
        return DispatchScoped(action, dispatcher, ct, false, null);
    }

    private TState DispatchScoped(object action, IDispatcher? dispatcher, CancellationToken ct, bool nested, ILambdaAction? lambdaAction = null)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        TState newState;
        var scope = GetCurrentScope();
        if (scope != null && !ReferenceEquals(scope.Dispatcher, dispatcher))
        {
            ((IDispatchScope)scope).Suspend();
            try
            {
                newState = DispatchCore(dispatcher, action, ct, nested, lambdaAction).State;
            }
            finally
            {
                ((IDispatchScope)scope).Resume();
            }
        }
        else
        {
            newState = DispatchCore(dispatcher, action, ct, nested, lambdaAction).State;
        }

        return newState;
    }

    private ReducerResult<TState> DispatchCore(IDispatcher? dispatcher, object action, CancellationToken ct, bool nested, ILambdaAction? lambdaAction)
    {
        var actionType = action.GetType();
        var rawAction = lambdaAction?.GetRawAction();
        if (rawAction != null)
        {
            Debug.Assert(ReferenceEquals(rawAction, action));
        }

        var reducers = lambdaAction != null ? null : GetHandlers<IReducer<TState>>(actionType, _reducers, _reducerLookup);
        var context = new DispatchContext(dispatcher, new ActionDescriptor(new ActionKey(actionType), action), ct);

        DispatchState<TState> dispatchState;
        ReducerResult<TState> result;
        if ((reducers != null && reducers.Length > 0) || lambdaAction != null)
        {
            if (lambdaAction != null && lambdaAction.GetConcurrency() == LambdaConcurrency.Optimistic)
            {
                var attempts = 0;
                var stateRef = _stateRef;
                while (true)
                {
                    try
                    {
                        dispatchState = CreateDispatchState(context, stateRef);
                        result = ExecuteReduceSync(dispatchState, reducers, lambdaAction);
                        break;
                    }
                    // 状态版本冲突时重放
                    catch (ReaderWriterConflictException ex)
                    {
                        Assertion.Assert(stateRef.Version != Volatile.Read(ref _stateRef).Version);
                        stateRef = Volatile.Read(ref _stateRef);
                        if (attempts++ == 100)
                        {
                            throw new InvalidOperationException("StateVersionConflictDeadReplay " + ex.Message, ex);
                        }
                    }
                }
            }
            else if (!nested && _serializeDispatch)
            {
                var gate = AcquireGate(dispatcher, action);
                gate.WaitOne();
                dispatchState = CreateDispatchState(context, _stateRef);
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
                var stateRef = _stateRef;
                dispatchState = CreateDispatchState(context, stateRef);
                result = ExecuteReduceSync(dispatchState, reducers, lambdaAction);
            }

            OnReduced(this, dispatchState);
        }
        else
        {
            var stateRef = _stateRef;
            dispatchState = CreateDispatchState(context, stateRef);
            result = new ReducerResult<TState>(stateRef.State, 0);
        }

        var effects = GetHandlers<IEffect<TState>>(actionType, _effects, _effectLookup);
        if (effects != null && effects.Length > 0)
        {
            RunEffects(dispatchState, effects);
        }

        var listeners = GetHandlers<IActionListener<TState>>(actionType, _listeners, _listenerLookup);
        if (listeners != null && listeners.Length > 0)
        {
            NotifyListeners(dispatchState, listeners);
        }

        OnDispatched(this, dispatchState);
        return result;
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch(Func<TState, TState> reducer, IDispatcher? dispatcher = null, LambdaConcurrency concurrency = LambdaConcurrency.Optimistic)
    {
        var lambdaAction = LambdaActions.Create<TState>(reducer, concurrency);
        return DispatchScoped(lambdaAction, dispatcher, default, false, lambdaAction);
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch<TAction>(TAction action, Func<TState, TState> reducer, IDispatcher? dispatcher = null, LambdaConcurrency concurrency = LambdaConcurrency.Optimistic)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        var lambdaAction = LambdaActions.Create<TState, TAction>(reducer, action, concurrency);
        return DispatchScoped(action, dispatcher, default, false, lambdaAction);
    }

    /// <summary>
    /// 调度一个动作
    /// </summary>
    public TState Dispatch<TAction>(TAction action, Func<TState, TAction, TState> reducer, IDispatcher? dispatcher = null, LambdaConcurrency concurrency = LambdaConcurrency.Optimistic)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        var lambdaAction = LambdaActions.Create<TState, TAction>(reducer, action, concurrency);
        return DispatchScoped(action, dispatcher, default, false, lambdaAction);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private ReducerResult<TState> ExecuteReduceSync(DispatchState<TState> dispatchState, IReducer<TState>[]? reducers, ILambdaAction? lambdaAction)
    {
        var result = ActionKey.AreEqual(dispatchState.ActionKey, BuiltInActionKeys.SetState)
            ? ApplySetState(dispatchState)
            : Reduce(dispatchState, reducers, lambdaAction);

        var newState = result.State;
        Assertion.Debug(newState != null);
        dispatchState.NewState = newState;
        if (result.ReducedCount > 0)
        {
            CommitState(dispatchState.StateRef, in dispatchState.Context, newState);
        }

        return result;
    }

    /// <summary>
    /// 发起Reduce的结果
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private ReducerResult<TState> Reduce(DispatchState<TState> dispatchState, IReducer<TState>[]? reducers, ILambdaAction? lambdaAction)
    {
        var count = 0;
        var state = dispatchState.StateRef.State;
        if (lambdaAction is ISyncLambdaAction<TState> syncLambda)
        {
            state = syncLambda.Reduce(dispatchState.StateRef.State);
            count++;
        }
        else if (lambdaAction is IAsyncLambdaAction<TState>)
        {
            throw CreateAsyncNotSupportedException();
        }

        if (reducers == null || reducers.Length == 0)
        {
            return new ReducerResult<TState>(state, count);
        }

        if (_reducers == null || _reducers.Length == 0)
        {
            return new ReducerResult<TState>(state, 0);
        }

        foreach (var reducer in reducers)
        {
            if (reducer.GetReducer() != null)
            {
                state = reducer.GetReducer()!(state, dispatchState.Action, dispatchState.ReducerContext);
                count++;
            }
            else if (reducer.GetAsyncReducer() != null)
            {
                throw CreateAsyncNotSupportedException();
            }
        }

        return new ReducerResult<TState>(state, count);
    }

    private static StoreException CreateAsyncNotSupportedException()
    {
        var exception = new StoreException("Async Reduce actions are not supported in Sync mode", null);
        return exception;
    }

    private void NotifyListeners(DispatchState<TState> dispatchState, IActionListener<TState>[]? listeners)
    {
        if (listeners == null || listeners.Length == 0)
        {
            return;
        }

        foreach (var listener in listeners)
        {
            if (listener.GetHandler() == null)
            {
                throw CreateAsyncNotSupportedException();
            }

            listener.GetHandler()!(dispatchState.NewState, dispatchState.Action);
        }
    }

    private void RunEffects(DispatchState<TState> dispatchState, IEffect<TState>[]? effects)
    {
        if (effects == null || effects.Length == 0)
        {
            return;
        }

        foreach (var effect in effects)
        {
            if (effect.AsyncHandler != null)
            {
                throw CreateAsyncNotSupportedException();
            }

            var result = effect.Handler!(dispatchState.NewState, dispatchState.Action);
            if (result != null && result.GetAction() != null)
            {
                OnFollowUpDispatch(dispatchState, result);
                DispatchScoped(result.GetAction()!, dispatchState.Dispatcher, dispatchState.CancellationToken, true, null);
            }
            else
            {
                var actions = result?.GetActions();
                if (actions != null && actions.Length > 0)
                {
                    foreach (var followUp in actions)
                    {
                        OnFollowUpDispatch(dispatchState, followUp);
                        DispatchScoped(followUp, dispatchState.Dispatcher, dispatchState.CancellationToken, true, null);
                    }
                }
            }
        }
    }
}
