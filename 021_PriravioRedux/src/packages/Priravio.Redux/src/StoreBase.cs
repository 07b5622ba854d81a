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
    protected StateSnapshot<TState> eval_d;
    protected readonly bool ag;
    private IDispatchScope _subscription;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<TState> _stateReset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<StateChange<TState>> _actionDispatching;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<StateChange<TState>> _actionDispatched;
    internal bool eval_q;

    public StoreBase()
        : this(Activator.CreateInstance<TState>(), StoreDispatchMode.b)
    {
    }

    public StoreBase(TState initialState, StoreDispatchMode mode = StoreDispatchMode.b)
        : this((IEnumerable<ReducerHandler<TState>>)null, initialState, mode)
    {
    }

    protected ReducerHandler<TState>[] eval_e = Array.Empty<ReducerHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, ReducerHandler<TState>[]> eval_f = new ThreadSafeDictionary<Type, ReducerHandler<TState>[]>();
    protected EffectHandler<TState>[] eval_g = Array.Empty<EffectHandler<TState>>();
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
        eval_d = new StateSnapshot<TState>(initialState, -1);
        eval_ad(this);
    }

    public StateSnapshot<TState> eval_ar()
    {
        return ag ? Volatile.Read(ref eval_d) : eval_d;
    }

    public StateSnapshot<TState> eval_k()
    {
        return eval_d;
    }

    public void ac(TState state, StoreDispatchMode mode = StoreDispatchMode.b)
    {
        _mode = mode;
        _initialState = state;
        eval_d = new StateSnapshot<TState>(state, -1);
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
        eval_e = (eval_e == null || eval_e.Length == 0) ? added.ToArray() : eval_e.Concat(added).ToArray();
        eval_f.Clear();
    }

    public void eval_af(IEnumerable<EffectHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        EffectHandler<TState>[] added = handlers.ToArray();
        eval_g = (eval_g == null || eval_g.Length == 0) ? added.ToArray() : eval_g.Concat(added).ToArray();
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
        return eval_j();
    }

    public IDisposable eval_y(IDispatcher dispatcher)
    {
        return eval_j();
    }

    protected IDispatchScope eval_j()
    {
        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static DispatchState<TState> eval_h(EffectDispatchContext dispatch, StateSnapshot<TState> current)
    {
        return new DispatchState<TState>
        {
            eval_a = dispatch.eval_b,
            eval_h = dispatch.eval_c,
            eval_b = dispatch.eval_b.eval_a,
            eval_c = dispatch.eval_b.eval_b.Type,
            eval_d = dispatch.eval_b.eval_b,
            eval_e = dispatch.eval_a,
            eval_g = dispatch,
            eval_i = current
        };
    }

    protected THandler[] eval_h<THandler>(Type actionType, THandler[] handlers, ThreadSafeDictionary<Type, THandler[]> cache) where THandler : IActionHandler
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

    protected static void eval_h(DispatchState<TState> context, object action)
    {
        if (action.GetType() == context.eval_c)
        {
            throw new InvalidOperationException("Effect should not dispatch parent Action type '" + action.GetType().FullName + "' again");
        }
    }

    protected static ReduceResult<TState> eval_h(DispatchState<TState> context)
    {
        return new ReduceResult<TState>((TState)((StateUpdate)context.eval_a.eval_a).GetCallback().Invoke(context.eval_i.a), 1);
    }

    protected StateSnapshot<TState> eval_h(IDispatcher action, Func<TState, TState> update)
    {
        StateSnapshot<TState> current = eval_ar();
        TState next = update(current.a);
        ActionEnvelope check = default(ActionEnvelope);
        return eval_h(current, in check, next);
    }

    protected StateSnapshot<TState> eval_h(StateSnapshot<TState> expected, in ActionEnvelope check, TState state)
    {
        StateSnapshot<TState> next = new StateSnapshot<TState>(state, expected.eval_b + 1);
        StateSnapshot<TState> actual = Interlocked.CompareExchange(ref eval_d, next, expected);
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{y}] Update state for Action '{check.eval_b.Type?.FullName}' fail with concurrent conflict check, excepted version:{expected.eval_b}, actual version:{actual.eval_b}";
            throw new StoreException(check, message, null);
        }
        return next;
    }

    private int VerifyVersion(StateSnapshot<TState> expected, StateSnapshot<TState> actual, in ActionEnvelope check)
    {
        int actualVersion = actual.eval_b;
        int expectedVersion = expected.eval_b;
        if (actualVersion != expectedVersion)
        {
            string message = $"[{y}] Update state for Action '{check.eval_b.Type?.FullName}' fail with concurrent conflict check, excepted version:{expectedVersion}, actual version:{actualVersion}";
            throw new StoreException(check, message, null);
        }
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{y}] Update state for Action '{check.eval_b.Type?.FullName}' fail with concurrent conflict check, reference invalid";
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

    public TState eval_i()
    {
        return eval_k().a;
    }

    public int eval_aq()
    {
        return eval_ar().eval_b;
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

    protected void eval_i(object sender, DispatchState<TState> context)
    {
        _actionDispatching?.Invoke(this, new StateChange<TState>(context));
    }

    protected void eval_h(object sender, DispatchState<TState> context)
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

    public TResult eval_h<TArg, TResult>(IArgumentSelector<TState, TArg, TResult> selector, TArg argument)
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

    public bool eval_h()
    {
        return eval_q;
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
        bool disposed = eval_q || Volatile.Read(ref eval_q);
        if (disposed)
        {
            return;
        }
        eval_l();
        Volatile.Write(ref eval_q, true);
    }

    protected virtual void eval_l()
    {
    }
}
