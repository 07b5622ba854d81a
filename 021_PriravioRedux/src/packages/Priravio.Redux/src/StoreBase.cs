using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Priravio;
using Priravio.Redux;

class StoreBase<TState> : IStore<TState>, gh_eval_bhu, IStateReader<TState>, IStoreExtension<TState>, IDisposable where TState : class, new()
{
    internal readonly string y;
    private StoreDispatchMode _mode;
    private TState _initialState;
    protected StateSnapshot<TState> CurrentSnapshot;
    protected readonly bool ag;
    private IDispatchScope _subscription;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<TState> _stateReset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<StateChange<TState>> _actionDispatching;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<StateChange<TState>> _actionDispatched;
    internal bool Disposed;

    public StoreBase()
        : this(Activator.CreateInstance<TState>(), StoreDispatchMode.b)
    {
    }

    public StoreBase(TState initialState, StoreDispatchMode mode = StoreDispatchMode.b)
        : this((IEnumerable<ReducerHandler<TState>>)null, initialState, mode)
    {
    }

    protected ReducerHandler<TState>[] ReducerHandlers = Array.Empty<ReducerHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, ReducerHandler<TState>[]> ReducerHandlerCache = new ThreadSafeDictionary<Type, ReducerHandler<TState>[]>();
    protected EffectHandler<TState>[] EffectHandlers = Array.Empty<EffectHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, EffectHandler<TState>[]> ad = new ThreadSafeDictionary<Type, EffectHandler<TState>[]>();
    protected MiddlewareHandler<TState>[] ae = Array.Empty<MiddlewareHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, MiddlewareHandler<TState>[]> af = new ThreadSafeDictionary<Type, MiddlewareHandler<TState>[]>();
    protected readonly AutoResetEvent ah = new AutoResetEvent(true);

    internal StoreBase(IEnumerable<ReducerHandler<TState>> handlers, TState initialState, StoreDispatchMode mode = StoreDispatchMode.b)
    {
        if (handlers != null)
            eval_ae(handlers.ToArray());
        y = GetType().ToString();
        _initialState = initialState;
        _mode = mode;
        ag = mode != default(StoreDispatchMode);
        CurrentSnapshot = new StateSnapshot<TState>(initialState, -1);
        eval_ad(this);
    }

    public StateSnapshot<TState> eval_ar()
    {
        return ag ? Volatile.Read(ref CurrentSnapshot) : CurrentSnapshot;
    }

    public StateSnapshot<TState> PeekSnapshot()
    {
        return CurrentSnapshot;
    }

    public void ac(TState state, StoreDispatchMode mode = StoreDispatchMode.b)
    {
        _mode = mode;
        _initialState = state;
        CurrentSnapshot = new StateSnapshot<TState>(state, -1);
        eval_h(state);
        _stateReset?.Invoke(this, state);
    }

    protected virtual void eval_h(TState state)
    {
    }

    public void eval_ad(IStoreExtension<TState> provider)
    {
        IEnumerable<ReducerHandler<TState>> reducers = provider.eval_p0(new ReducerBuilder<TState>());
        if (reducers != null)
            eval_ae(reducers);

        IEnumerable<MiddlewareHandler<TState>> middlewares = provider.eval_p1(new MiddlewareBuilder<TState>());
        if (middlewares != null)
            eval_ag(middlewares);

        IEnumerable<EffectHandler<TState>> effects = provider.eval_md(new EffectBuilder<TState>());
        if (effects != null)
            eval_af(effects);
    }

    public virtual IEnumerable<ReducerHandler<TState>> eval_p0(ReducerBuilder<TState> context)
    {
        return null;
    }

    public virtual IEnumerable<MiddlewareHandler<TState>> eval_p1(MiddlewareBuilder<TState> context)
    {
        return null;
    }

    public virtual IEnumerable<EffectHandler<TState>> eval_md(EffectBuilder<TState> context)
    {
        return null;
    }

    public void eval_ae(IEnumerable<ReducerHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        ReducerHandler<TState>[] added = handlers.ToArray();
        ReducerHandlers = (ReducerHandlers == null || ReducerHandlers.Length == 0) ? added.ToArray() : ReducerHandlers.Concat(added).ToArray();
        ReducerHandlerCache.Clear();
    }

    public void eval_af(IEnumerable<EffectHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        EffectHandler<TState>[] added = handlers.ToArray();
        EffectHandlers = (EffectHandlers == null || EffectHandlers.Length == 0) ? added.ToArray() : EffectHandlers.Concat(added).ToArray();
        ad.Clear();
    }

    public void eval_ag(IEnumerable<MiddlewareHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        MiddlewareHandler<TState>[] added = handlers.ToArray();
        ae = (ae == null || ae.Length == 0) ? added.ToArray() : ae.Concat(added).ToArray();
        af.Clear();
    }

    protected virtual AutoResetEvent eval_mi(IDispatcher action, object state)
    {
        return ah;
    }

    public IDisposable eval_x()
    {
        return GetDispatchScope();
    }

    public IDisposable eval_y(IDispatcher dispatcher)
    {
        return GetDispatchScope();
    }

    protected IDispatchScope GetDispatchScope()
    {
        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static DispatchState<TState> CreateDispatchState(EffectDispatchContext dispatch, StateSnapshot<TState> current)
    {
        return new DispatchState<TState>
        {
            Envelope = dispatch.Envelope,
            CancellationToken = dispatch.CancellationToken,
            Action = dispatch.Envelope.Payload,
            ActionClrType = dispatch.Envelope.Metadata.Type,
            ActionType = dispatch.Envelope.Metadata,
            Dispatcher = dispatch.Dispatcher,
            Context = dispatch,
            PreviousSnapshot = current
        };
    }

    protected THandler[] GetHandlers<THandler>(Type actionType, THandler[] handlers, ThreadSafeDictionary<Type, THandler[]> cache) where THandler : IActionHandler
    {
        THandler[] cached = default(THandler[]);
        if (cache.TryGetValue(actionType, out cached))
        {
            return cached;
        }
        THandler[] matching = (handlers == null || handlers.Length <= 0)
            ? null
            : handlers.Where(handler => Matches(handler.ActionType, actionType)).ToArray();
        cache.TryAdd(actionType, matching);
        return matching;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool Matches(ActionType filter, Type actionType)
    {
        return filter.IsAssignableFrom(actionType);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool Matches(Type handledType, Type actionType)
    {
        return handledType.IsAssignableFrom(actionType);
    }

    protected static void ThrowIfParentAction(DispatchState<TState> context, object action)
    {
        if (action.GetType() == context.ActionClrType)
        {
            throw new InvalidOperationException("Effect should not dispatch parent Action type '" + action.GetType().FullName + "' again");
        }
    }

    protected static ReduceResult<TState> ReduceStateUpdate(DispatchState<TState> context)
    {
        return new ReduceResult<TState>((TState)((StateUpdate)context.Envelope.Payload).GetCallback().Invoke(context.PreviousSnapshot.a), 1);
    }

    protected StateSnapshot<TState> UpdateState(IDispatcher action, Func<TState, TState> update)
    {
        StateSnapshot<TState> current = eval_ar();
        TState next = update(current.a);
        ActionEnvelope check = default(ActionEnvelope);
        return CommitState(current, in check, next);
    }

    protected StateSnapshot<TState> CommitState(StateSnapshot<TState> expected, in ActionEnvelope check, TState state)
    {
        StateSnapshot<TState> next = new StateSnapshot<TState>(state, expected.Version + 1);
        StateSnapshot<TState> actual = Interlocked.CompareExchange(ref CurrentSnapshot, next, expected);
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{y}] Update state for Action '{check.Metadata.Type?.FullName}' fail with concurrent conflict check, excepted version:{expected.Version}, actual version:{actual.Version}";
            throw new StoreException(check, message, null);
        }
        return next;
    }

    private int VerifyVersion(StateSnapshot<TState> expected, StateSnapshot<TState> actual, in ActionEnvelope check)
    {
        int actualVersion = actual.Version;
        int expectedVersion = expected.Version;
        if (actualVersion != expectedVersion)
        {
            string message = $"[{y}] Update state for Action '{check.Metadata.Type?.FullName}' fail with concurrent conflict check, excepted version:{expectedVersion}, actual version:{actualVersion}";
            throw new StoreException(check, message, null);
        }
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{y}] Update state for Action '{check.Metadata.Type?.FullName}' fail with concurrent conflict check, reference invalid";
            throw new StoreException(check, message, null);
        }
        return expectedVersion;
    }

    public string eval_ah()
    {
        return y;
    }

    public TState eval_ap()
    {
        return eval_ar().a;
    }

    public TState PeekState()
    {
        return PeekSnapshot().a;
    }

    public int eval_aq()
    {
        return eval_ar().Version;
    }

    public void eval_ai(EventHandler<TState> handler)
    {
        EventHandler<TState> current = _stateReset;
        EventHandler<TState> previous;
        do
        {
            previous = current;
            EventHandler<TState> combined = (EventHandler<TState>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _stateReset, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_aj(EventHandler<TState> handler)
    {
        EventHandler<TState> current = _stateReset;
        EventHandler<TState> previous;
        do
        {
            previous = current;
            EventHandler<TState> remaining = (EventHandler<TState>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _stateReset, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_ak(EventHandler<StateChange<TState>> handler)
    {
        EventHandler<StateChange<TState>> current = _actionDispatching;
        EventHandler<StateChange<TState>> previous;
        do
        {
            previous = current;
            EventHandler<StateChange<TState>> combined = (EventHandler<StateChange<TState>>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatching, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_al(EventHandler<StateChange<TState>> handler)
    {
        EventHandler<StateChange<TState>> current = _actionDispatching;
        EventHandler<StateChange<TState>> previous;
        do
        {
            previous = current;
            EventHandler<StateChange<TState>> remaining = (EventHandler<StateChange<TState>>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatching, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_am(EventHandler<StateChange<TState>> handler)
    {
        EventHandler<StateChange<TState>> current = _actionDispatched;
        EventHandler<StateChange<TState>> previous;
        do
        {
            previous = current;
            EventHandler<StateChange<TState>> combined = (EventHandler<StateChange<TState>>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatched, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_an(EventHandler<StateChange<TState>> handler)
    {
        EventHandler<StateChange<TState>> current = _actionDispatched;
        EventHandler<StateChange<TState>> previous;
        do
        {
            previous = current;
            EventHandler<StateChange<TState>> remaining = (EventHandler<StateChange<TState>>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatched, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    protected void RaiseBeforeChange(object sender, DispatchState<TState> context)
    {
        _actionDispatching?.Invoke(this, new StateChange<TState>(context));
    }

    protected void RaiseAfterChange(object sender, DispatchState<TState> context)
    {
        _actionDispatched?.Invoke(this, new StateChange<TState>(context));
    }

    public IDisposable eval_ao<TAction>(Action<TAction> callback)
    {
        void OnDispatched(object sender, StateChange<TState> e)
        {
            if (typeof(TAction).IsAssignableFrom(e.Source))
            {
                callback((TAction)e.Action);
            }
        }

        eval_am(OnDispatched);
        return new DelegateDisposable(() => eval_an(OnDispatched));
    }

    public IDisposable eval_z<TAction>(Action<TAction, TState> callback)
    {
        void OnDispatched(object sender, StateChange<TState> e)
        {
            if (typeof(TAction).IsAssignableFrom(e.Source))
            {
                callback((TAction)e.Action, e.State);
            }
        }

        eval_am(OnDispatched);
        return new DelegateDisposable(() => eval_an(OnDispatched));
    }

    public TResult eval_aa<TResult>(IStateSelector<TState, TResult> selector)
    {
        TState state = eval_ap();
        if (state != null)
        {
            return selector.qb(state);
        }
        return default(TResult);
    }

    public TResult Select<TArg, TResult>(IArgumentSelector<TState, TArg, TResult> selector, TArg argument)
    {
        TState state = eval_ap();
        if (state != null)
        {
            return selector.a(state, argument);
        }
        return default(TResult);
    }

    public TResult eval_ab<TResult>(Func<TState, TResult> selector)
    {
        TState state = eval_ap();
        if (state != null)
        {
            return selector(state);
        }
        return default(TResult);
    }

    public bool IsDisposed()
    {
        return Disposed;
    }

    public void Dispose()
    {
        eval_nl(true);
    }

    protected virtual void eval_nl(bool disposing)
    {
        if (!disposing)
        {
            return;
        }
        bool disposed = Disposed || Volatile.Read(ref Disposed);
        if (disposed)
        {
            return;
        }
        eval_l();
        Volatile.Write(ref Disposed, true);
    }

    protected virtual void eval_l()
    {
    }
}
