/*
 * Holds a store's state as an immutable snapshot with a version number and keeps reducer,
 * middleware and effect handlers in arrays, each with a cache keyed by action CLR type. Handlers
 * come from the constructor and from AddExtension, which asks a provider (the store itself
 * included) for each kind. GetHandlers filters a handler array by action type and caches the
 * result; adding handlers clears that kind's cache. New state is published by CommitState with a
 * compare-and-swap on CurrentSnapshot, which raises StoreException when another writer got there
 * first. Reset, before-change and after-change events are kept as delegate fields updated without
 * locks, and derived classes hook in through the protected virtual methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Priravio;
using Priravio.Redux;

/// <summary>
/// The new() constraint lets the parameterless constructor build a default state with
/// Activator.CreateInstance.
/// </summary>
class StoreBase<TState> : IStore<TState>, IActionObservable, IStateReader<TState>, IStoreExtension<TState>, IDisposable where TState : class, new()
{
    /// <summary>
    /// Taken from the runtime type, so each derived store gets its own name; it prefixes the
    /// conflict messages.
    /// </summary>
    internal readonly string StoreName;
    private StoreDispatchMode _mode;
    private TState _initialState;
    /// <summary>
    /// Replaced as a whole and never changed in place; writers swap it by reference, so any
    /// replacement counts as a conflict for a commit still holding the old one.
    /// </summary>
    protected StateSnapshot<TState> CurrentSnapshot;
    /// <summary>
    /// True for any mode other than the enum default. It is set once in the constructor and decides
    /// whether GetSnapshot uses a volatile read; SetState changes _mode but not this flag.
    /// </summary>
    protected readonly bool IsQueued;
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
        : this(null, initialState, mode)
    {
    }

    /// <summary>
    /// Handler arrays are swapped for new arrays on each add rather than changed in place, so a
    /// reader holding the old array still sees a complete list.
    /// </summary>
    protected ReducerHandler<TState>[] ReducerHandlers = Array.Empty<ReducerHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, ReducerHandler<TState>[]> ReducerHandlerCache = new ThreadSafeDictionary<Type, ReducerHandler<TState>[]>();
    protected EffectHandler<TState>[] EffectHandlers = Array.Empty<EffectHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, EffectHandler<TState>[]> EffectHandlerCache = new ThreadSafeDictionary<Type, EffectHandler<TState>[]>();
    protected MiddlewareHandler<TState>[] MiddlewareHandlers = Array.Empty<MiddlewareHandler<TState>>();
    protected readonly ThreadSafeDictionary<Type, MiddlewareHandler<TState>[]> MiddlewareHandlerCache = new ThreadSafeDictionary<Type, MiddlewareHandler<TState>[]>();
    /// <summary>
    /// Created signaled, so the first wait on it passes without blocking.
    /// </summary>
    protected readonly AutoResetEvent DispatchGate = new AutoResetEvent(true);

    /// <summary>
    /// Passed-in reducers are added first and the store's own GetReducers results after them, so
    /// the constructor's handlers come earlier in ReducerHandlers.
    /// </summary>
    internal StoreBase(IEnumerable<ReducerHandler<TState>> handlers, TState initialState, StoreDispatchMode mode = StoreDispatchMode.b)
    {
        if (handlers != null)
            AddReducers(handlers.ToArray());
        StoreName = GetType().ToString();
        _initialState = initialState;
        _mode = mode;
        IsQueued = mode != default(StoreDispatchMode);
        // Version -1 means no commit yet; the first CommitState produces version 0.
        CurrentSnapshot = new StateSnapshot<TState>(initialState, -1);
        // Calls the virtual Get* methods during construction, before a derived constructor body
        // has run, so overrides must not depend on fields that constructor sets.
        AddExtension(this);
    }

    public StateSnapshot<TState> GetSnapshot()
    {
        // In queued mode the snapshot may be published by another thread, so the volatile read
        // picks up the latest one.
        return IsQueued ? Volatile.Read(ref CurrentSnapshot) : CurrentSnapshot;
    }

    public StateSnapshot<TState> PeekSnapshot()
    {
        // Plain read with no volatile barrier, unlike GetSnapshot.
        return CurrentSnapshot;
    }

    /// <summary>
    /// Bypasses CommitState: the version goes back to -1 with no conflict check, and registered
    /// handlers stay. eval_h runs before reset subscribers are told.
    /// </summary>
    public void SetState(TState state, StoreDispatchMode mode = StoreDispatchMode.b)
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

    public void AddExtension(IStoreExtension<TState> provider)
    {
        // Each kind gets a fresh builder; a null result means the provider adds nothing of that
        // kind.
        IEnumerable<ReducerHandler<TState>> reducers = provider.GetReducers(new ReducerBuilder<TState>());
        if (reducers != null)
            AddReducers(reducers);

        IEnumerable<MiddlewareHandler<TState>> middlewares = provider.GetMiddlewares(new MiddlewareBuilder<TState>());
        if (middlewares != null)
            AddMiddlewares(middlewares);

        IEnumerable<EffectHandler<TState>> effects = provider.GetEffects(new EffectBuilder<TState>());
        if (effects != null)
            AddEffects(effects);
    }

    public virtual IEnumerable<ReducerHandler<TState>> GetReducers(ReducerBuilder<TState> context)
    {
        return null;
    }

    public virtual IEnumerable<MiddlewareHandler<TState>> GetMiddlewares(MiddlewareBuilder<TState> context)
    {
        return null;
    }

    public virtual IEnumerable<EffectHandler<TState>> GetEffects(EffectBuilder<TState> context)
    {
        return null;
    }

    /// <summary>
    /// Throws on null, otherwise appends in order, e.g. existing [A] plus [B, C] gives [A, B, C].
    /// Clearing the cache makes the next GetHandlers call recompute its matches.
    /// </summary>
    public void AddReducers(IEnumerable<ReducerHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        ReducerHandler<TState>[] added = handlers.ToArray();
        ReducerHandlers = (ReducerHandlers == null || ReducerHandlers.Length == 0) ? added.ToArray() : ReducerHandlers.Concat(added).ToArray();
        ReducerHandlerCache.Clear();
    }

    public void AddEffects(IEnumerable<EffectHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        EffectHandler<TState>[] added = handlers.ToArray();
        EffectHandlers = (EffectHandlers == null || EffectHandlers.Length == 0) ? added.ToArray() : EffectHandlers.Concat(added).ToArray();
        EffectHandlerCache.Clear();
    }

    public void AddMiddlewares(IEnumerable<MiddlewareHandler<TState>> handlers)
    {
        if (handlers == null)
        {
            throw new ArgumentNullException("handlers");
        }
        MiddlewareHandler<TState>[] added = handlers.ToArray();
        MiddlewareHandlers = (MiddlewareHandlers == null || MiddlewareHandlers.Length == 0) ? added.ToArray() : MiddlewareHandlers.Concat(added).ToArray();
        MiddlewareHandlerCache.Clear();
    }

    /// <summary>
    /// The default ignores the action and state and hands out the one shared gate.
    /// </summary>
    protected virtual AutoResetEvent eval_mi(IDispatcher action, object state)
    {
        return DispatchGate;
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

    /// <summary>
    /// Gathers the envelope fields into one context; PreviousSnapshot is the snapshot the reducers
    /// start from.
    /// </summary>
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

    /// <summary>
    /// On a cache miss it keeps each handler whose declared action type is assignable from
    /// actionType. A handler for a base type Animal therefore matches a dispatched Dog, and the
    /// filtered array is stored for Dog.
    /// </summary>
    protected THandler[] GetHandlers<THandler>(Type actionType, THandler[] handlers, ThreadSafeDictionary<Type, THandler[]> cache) where THandler : IActionHandler
    {
        THandler[] cached = default(THandler[]);
        if (cache.TryGetValue(actionType, out cached))
        {
            return cached;
        }
        // Null when no handlers are registered, and an empty array when some exist but none match;
        // callers must handle both.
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

    /// <summary>
    /// Compares exact types, so an effect may dispatch a subclass of the parent action but not the
    /// same type.
    /// </summary>
    protected static void ThrowIfParentAction(DispatchState<TState> context, object action)
    {
        if (action.GetType() == context.ActionClrType)
        {
            throw new InvalidOperationException("Effect should not dispatch parent Action type '" + action.GetType().FullName + "' again");
        }
    }

    /// <summary>
    /// The payload must be a StateUpdate; its callback receives the previous state and its result
    /// is cast to TState.
    /// </summary>
    protected static ReduceResult<TState> ReduceStateUpdate(DispatchState<TState> context)
    {
        return new ReduceResult<TState>((TState)((StateUpdate)context.Envelope.Payload).GetCallback().Invoke(context.PreviousSnapshot.State), 1);
    }

    /// <summary>
    /// Reads, transforms and commits with a default envelope, so a conflict message carries no
    /// action metadata from here.
    /// </summary>
    protected StateSnapshot<TState> UpdateState(IDispatcher action, Func<TState, TState> update)
    {
        StateSnapshot<TState> current = GetSnapshot();
        TState next = update(current.State);
        ActionEnvelope check = default(ActionEnvelope);
        return CommitState(current, in check, next);
    }

    /// <summary>
    /// Example: expected has version 4 and next gets 5. If another writer replaced CurrentSnapshot
    /// first, the swap returns that snapshot, nothing is written and StoreException reports
    /// expected 4 and the other's version. Because the check is by reference, a SetState in between
    /// also fails the commit.
    /// </summary>
    protected StateSnapshot<TState> CommitState(StateSnapshot<TState> expected, in ActionEnvelope check, TState state)
    {
        StateSnapshot<TState> next = new StateSnapshot<TState>(state, expected.Version + 1);
        StateSnapshot<TState> actual = Interlocked.CompareExchange(ref CurrentSnapshot, next, expected);
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{StoreName}] Update state for Action '{check.Metadata.Type?.FullName}' fail with concurrent conflict check, excepted version:{expected.Version}, actual version:{actual.Version}";
            throw new StoreException(check, message, null);
        }
        return next;
    }

    /// <summary>
    /// Checks the version numbers first and then reference identity; on success it returns the
    /// expected version.
    /// </summary>
    private int VerifyVersion(StateSnapshot<TState> expected, StateSnapshot<TState> actual, in ActionEnvelope check)
    {
        int actualVersion = actual.Version;
        int expectedVersion = expected.Version;
        if (actualVersion != expectedVersion)
        {
            string message = $"[{StoreName}] Update state for Action '{check.Metadata.Type?.FullName}' fail with concurrent conflict check, excepted version:{expectedVersion}, actual version:{actualVersion}";
            throw new StoreException(check, message, null);
        }
        if (!ReferenceEquals(actual, expected))
        {
            string message = $"[{StoreName}] Update state for Action '{check.Metadata.Type?.FullName}' fail with concurrent conflict check, reference invalid";
            throw new StoreException(check, message, null);
        }
        return expectedVersion;
    }

    public string GetName()
    {
        return StoreName;
    }

    public TState GetState()
    {
        return GetSnapshot().State;
    }

    public TState PeekState()
    {
        return PeekSnapshot().State;
    }

    public int GetVersion()
    {
        return GetSnapshot().Version;
    }

    /// <summary>
    /// Lock-free add: Delegate.Combine builds a new delegate, and the loop retries until the
    /// compare-and-swap finds the field unchanged since it was read, so concurrent adds are not
    /// lost.
    /// </summary>
    public void AddStateChangedHandler(EventHandler<TState> handler)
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

    /// <summary>
    /// Delegate.Remove takes off the last matching occurrence; a handler that was never added
    /// leaves the list as it is.
    /// </summary>
    public void RemoveStateChangedHandler(EventHandler<TState> handler)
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

    /// <summary>
    /// Same retry loop as AddStateChangedHandler, for the before-change event.
    /// </summary>
    public void AddBeforeChangeHandler(EventHandler<StateChange<TState>> handler)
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

    public void RemoveBeforeChangeHandler(EventHandler<StateChange<TState>> handler)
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

    /// <summary>
    /// Same retry loop, for the after-change event used by eval_ao and eval_z.
    /// </summary>
    public void AddAfterChangeHandler(EventHandler<StateChange<TState>> handler)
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

    public void RemoveAfterChangeHandler(EventHandler<StateChange<TState>> handler)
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

    /// <summary>
    /// The null-conditional invoke reads the field once, so a handler removed at the same moment
    /// cannot cause a null call.
    /// </summary>
    protected void RaiseBeforeChange(object sender, DispatchState<TState> context)
    {
        _actionDispatching?.Invoke(this, new StateChange<TState>(context));
    }

    protected void RaiseAfterChange(object sender, DispatchState<TState> context)
    {
        _actionDispatched?.Invoke(this, new StateChange<TState>(context));
    }

    /// <summary>
    /// Runs callback only for after-change events whose Source type is assignable to TAction. The
    /// returned disposable unsubscribes; removal matches because delegates made from the same local
    /// function over the same closure compare equal.
    /// </summary>
    public IDisposable eval_ao<TAction>(Action<TAction> callback)
    {
        void OnDispatched(object sender, StateChange<TState> e)
        {
            if (typeof(TAction).IsAssignableFrom(e.Source))
            {
                callback((TAction)e.Action);
            }
        }

        AddAfterChangeHandler(OnDispatched);
        return new DelegateDisposable(() => RemoveAfterChangeHandler(OnDispatched));
    }

    /// <summary>
    /// Like eval_ao, but also passes e.State to the callback.
    /// </summary>
    public IDisposable eval_z<TAction>(Action<TAction, TState> callback)
    {
        void OnDispatched(object sender, StateChange<TState> e)
        {
            if (typeof(TAction).IsAssignableFrom(e.Source))
            {
                callback((TAction)e.Action, e.State);
            }
        }

        AddAfterChangeHandler(OnDispatched);
        return new DelegateDisposable(() => RemoveAfterChangeHandler(OnDispatched));
    }

    /// <summary>
    /// A null state returns default(TResult) without calling the selector; the two overloads below
    /// behave the same way.
    /// </summary>
    public TResult Select<TResult>(IStateSelector<TState, TResult> selector)
    {
        TState state = GetState();
        if (state != null)
        {
            return selector.Select(state);
        }
        return default(TResult);
    }

    public TResult Select<TArg, TResult>(IArgumentSelector<TState, TArg, TResult> selector, TArg argument)
    {
        TState state = GetState();
        if (state != null)
        {
            return selector.a(state, argument);
        }
        return default(TResult);
    }

    public TResult Select<TResult>(Func<TState, TResult> selector)
    {
        TState state = GetState();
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

    /// <summary>
    /// Does nothing unless disposing is true or the store is already marked disposed; eval_l runs
    /// before the flag is set, so a later Dispose returns early.
    /// </summary>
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

    /// <summary>
    /// Empty cleanup hook for derived stores, called once by eval_nl.
    /// </summary>
    protected virtual void eval_l()
    {
    }
}
