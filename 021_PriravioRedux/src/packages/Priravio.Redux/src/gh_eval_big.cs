using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Priravio;
using Priravio.Redux;

class gh_eval_big<TState> : gh_eval_bhz<TState>, gh_eval_bhu, gh_eval_bht<TState>, gh_eval_bhp<TState>, IDisposable where TState : class, new()
{
    internal readonly string y;
    private gh_eval_bh3 _mode;
    private TState _initialState;
    protected gh_eval_bil<TState> eval_d;
    protected readonly bool ag;
    private gh_eval_wk _subscription;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<TState> _stateReset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<gh_eval_bih<TState>> _actionDispatching;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<gh_eval_bih<TState>> _actionDispatched;
    internal bool eval_q;

    public gh_eval_big()
        : this(Activator.CreateInstance<TState>(), gh_eval_bh3.b)
    {
    }

    public gh_eval_big(TState initialState, gh_eval_bh3 mode = gh_eval_bh3.b)
        : this((IEnumerable<gh_eval_bhj<TState>>)null, initialState, mode)
    {
    }

    protected gh_eval_bhj<TState>[] eval_e = Array.Empty<gh_eval_bhj<TState>>();
    protected readonly gh_eval_abn<Type, gh_eval_bhj<TState>[]> eval_f = new gh_eval_abn<Type, gh_eval_bhj<TState>[]>();
    protected gh_eval_bgz<TState>[] eval_g = Array.Empty<gh_eval_bgz<TState>>();
    protected readonly gh_eval_abn<Type, gh_eval_bgz<TState>[]> ad = new gh_eval_abn<Type, gh_eval_bgz<TState>[]>();
    protected gh_eval_bhl<TState>[] ae = Array.Empty<gh_eval_bhl<TState>>();
    protected readonly gh_eval_abn<Type, gh_eval_bhl<TState>[]> af = new gh_eval_abn<Type, gh_eval_bhl<TState>[]>();
    protected readonly AutoResetEvent ah = new AutoResetEvent(true);

    internal gh_eval_big(IEnumerable<gh_eval_bhj<TState>> handlers, TState initialState, gh_eval_bh3 mode = gh_eval_bh3.b)
    {
        if (handlers != null)
            eval_ae(handlers.ToArray());
        y = GetType().ToString();
        _initialState = initialState;
        _mode = mode;
        ag = mode != default(gh_eval_bh3);
        eval_d = new gh_eval_bil<TState>(initialState, -1);
        eval_ad(this);
    }

    public gh_eval_bil<TState> eval_ar()
    {
        return ag ? Volatile.Read(ref eval_d) : eval_d;
    }

    public gh_eval_bil<TState> eval_k()
    {
        return eval_d;
    }

    public void ac(TState state, gh_eval_bh3 mode = gh_eval_bh3.b)
    {
        _mode = mode;
        _initialState = state;
        eval_d = new gh_eval_bil<TState>(state, -1);
        eval_h(state);
        _stateReset?.Invoke(this, state);
    }

    protected virtual void eval_h(TState state)
    {
    }

    public void eval_ad(gh_eval_bhp<TState> provider)
    {
        IEnumerable<gh_eval_bhj<TState>> reducers = provider.eval_p0(new gh_eval_bib<TState>());
        if (reducers != null)
            eval_ae(reducers);

        IEnumerable<gh_eval_bhl<TState>> middlewares = provider.eval_p1(new gh_eval_bhi<TState>());
        if (middlewares != null)
            eval_ag(middlewares);

        IEnumerable<gh_eval_bgz<TState>> effects = provider.eval_md(new gh_eval_bh2<TState>());
        if (effects != null)
            eval_af(effects);
    }

    public virtual IEnumerable<gh_eval_bhj<TState>> eval_p0(gh_eval_bib<TState> context)
    {
        return null;
    }

    public virtual IEnumerable<gh_eval_bhl<TState>> eval_p1(gh_eval_bhi<TState> context)
    {
        return null;
    }

    public virtual IEnumerable<gh_eval_bgz<TState>> eval_md(gh_eval_bh2<TState> context)
    {
        return null;
    }

    public void eval_ae(IEnumerable<gh_eval_bhj<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        gh_eval_bhj<TState>[] added = handlers.ToArray();
        eval_e = (eval_e == null || eval_e.Length == 0) ? added.ToArray() : eval_e.Concat(added).ToArray();
        eval_f.Clear();
    }

    public void eval_af(IEnumerable<gh_eval_bgz<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        gh_eval_bgz<TState>[] added = handlers.ToArray();
        eval_g = (eval_g == null || eval_g.Length == 0) ? added.ToArray() : eval_g.Concat(added).ToArray();
        ad.Clear();
    }

    public void eval_ag(IEnumerable<gh_eval_bhl<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        gh_eval_bhl<TState>[] added = handlers.ToArray();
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

    protected gh_eval_wk eval_j()
    {
        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static gh_eval_bhr<TState> eval_h(EffectDispatchContext dispatch, gh_eval_bil<TState> current)
    {
        return new gh_eval_bhr<TState>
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

    protected THandler[] eval_h<THandler>(Type actionType, THandler[] handlers, gh_eval_abn<Type, THandler[]> cache) where THandler : gh_eval_bho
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

    protected static void eval_h(gh_eval_bhr<TState> context, object action)
    {
        if (action.GetType() == context.eval_c)
        {
            throw new InvalidOperationException("Effect should not dispatch parent Action type '" + action.GetType().FullName + "' again");
        }
    }

    protected static gh_eval_bic<TState> eval_h(gh_eval_bhr<TState> context)
    {
        return new gh_eval_bic<TState>((TState)((StateUpdate)context.eval_a.eval_a).GetCallback().Invoke(context.eval_i.a), 1);
    }

    protected gh_eval_bil<TState> eval_h(IDispatcher action, Func<TState, TState> update)
    {
        gh_eval_bil<TState> current = eval_ar();
        TState next = update(current.a);
        ActionEnvelope check = default(ActionEnvelope);
        return eval_h(current, in check, next);
    }

    protected gh_eval_bil<TState> eval_h(gh_eval_bil<TState> expected, in ActionEnvelope check, TState state)
    {
        gh_eval_bil<TState> next = new gh_eval_bil<TState>(state, expected.eval_b + 1);
        gh_eval_bil<TState> actual = Interlocked.CompareExchange(ref eval_d, next, expected);
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{y}] Update state for Action '{check.eval_b.Type?.FullName}' fail with concurrent conflict check, excepted version:{expected.eval_b}, actual version:{actual.eval_b}";
            throw new StoreException(check, message, null);
        }
        return next;
    }

    private int VerifyVersion(gh_eval_bil<TState> expected, gh_eval_bil<TState> actual, in ActionEnvelope check)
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

    public void eval_ak(EventHandler<gh_eval_bih<TState>> handler)
    {
        EventHandler<gh_eval_bih<TState>> current = _actionDispatching;
        EventHandler<gh_eval_bih<TState>> previous;
        do
        {
            previous = current;
            EventHandler<gh_eval_bih<TState>> combined = (EventHandler<gh_eval_bih<TState>>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatching, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_al(EventHandler<gh_eval_bih<TState>> handler)
    {
        EventHandler<gh_eval_bih<TState>> current = _actionDispatching;
        EventHandler<gh_eval_bih<TState>> previous;
        do
        {
            previous = current;
            EventHandler<gh_eval_bih<TState>> remaining = (EventHandler<gh_eval_bih<TState>>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatching, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_am(EventHandler<gh_eval_bih<TState>> handler)
    {
        EventHandler<gh_eval_bih<TState>> current = _actionDispatched;
        EventHandler<gh_eval_bih<TState>> previous;
        do
        {
            previous = current;
            EventHandler<gh_eval_bih<TState>> combined = (EventHandler<gh_eval_bih<TState>>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatched, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    public void eval_an(EventHandler<gh_eval_bih<TState>> handler)
    {
        EventHandler<gh_eval_bih<TState>> current = _actionDispatched;
        EventHandler<gh_eval_bih<TState>> previous;
        do
        {
            previous = current;
            EventHandler<gh_eval_bih<TState>> remaining = (EventHandler<gh_eval_bih<TState>>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref _actionDispatched, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    protected void eval_i(object sender, gh_eval_bhr<TState> context)
    {
        _actionDispatching?.Invoke(this, new gh_eval_bih<TState>(context));
    }

    protected void eval_h(object sender, gh_eval_bhr<TState> context)
    {
        _actionDispatched?.Invoke(this, new gh_eval_bih<TState>(context));
    }

    public IDisposable eval_ao<TAction>(Action<TAction> callback)
    {
        void OnDispatched(object sender, gh_eval_bih<TState> e)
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
        void OnDispatched(object sender, gh_eval_bih<TState> e)
        {
            if (typeof(TAction).IsAssignableFrom(e.Source))
            {
                callback((TAction)e.Action, e.State);
            }
        }

        eval_am(OnDispatched);
        return new DelegateDisposable(() => eval_an(OnDispatched));
    }

    public TResult eval_aa<TResult>(gh_eval_bhc<TState, TResult> selector)
    {
        TState state = eval_ap();
        if (state != null)
        {
            return selector.qb(state);
        }
        return default(TResult);
    }

    public TResult eval_h<TArg, TResult>(gh_eval_bhd<TState, TArg, TResult> selector, TArg argument)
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
