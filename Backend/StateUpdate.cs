/*
 * Builds state-update actions from transformation callbacks. StateUpdate itself only holds an
 * untyped object-to-object callback, exposed through GetCallback. The static Create overloads wrap
 * a typed callback in a private transform object. They pass that object's Apply method, an
 * optional argument and a concurrency mode to StateUpdateAction or AsyncStateUpdateAction; the
 * mode defaults to StateUpdateConcurrency.a. Callbacks that return Task<TState> produce the async
 * action type.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

#pragma warning disable CS1591

internal class StateUpdate
{
    /// <summary>
    /// Hidden from debugger variable views; read it through GetCallback.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    private readonly Func<object, object> _callback;
    /// <summary>
    /// SpecialName flags the method name as special to compilers and tools, in the way accessor
    /// methods are marked.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] 
    public Func<object, object> GetCallback()
    {
        return this._callback;
    }
    
    /// <summary>
    ///     Initializes an instance of <see cref = "StateUpdate" /> class.
    /// </summary>
    /// <param name = "callback" />
    public StateUpdate(Func<object, object> callback)
    {
        this._callback = callback;
    }

    /// <summary>
    /// Simplest overload: the callback maps the old state to a new state with no extra argument.
    /// </summary>
    public static StateUpdateAction<TState> Create<TState>(Func<TState, TState> callback, StateUpdateConcurrency mode = StateUpdateConcurrency.a) where TState : class
    {
        var handler = new Transform<TState>();
        handler.Callback = callback;
        return new StateUpdateAction<TState>(handler.Apply, mode);
    }

    /// <summary>
    /// The argument is given to the action, but Apply discards it, so the callback sees only the
    /// state.
    /// </summary>
    public static StateUpdateAction<TState> Create<TState, TArgument>(Func<TState, TState> callback, TArgument argument,
        StateUpdateConcurrency mode = StateUpdateConcurrency.a) where TState : class
    {
        var handler = new ArgumentIgnoringTransform<TState, TArgument>();
        handler.Callback = callback;
        return new StateUpdateAction<TState>(handler.Apply, argument, mode);
    }

    /// <summary>
    /// Apply casts the object back to TArgument before calling the callback; for example, with
    /// Create&lt;S, int&gt;(f, 5), Apply(s, (object)5) calls f(s, 5).
    /// </summary>
    public static StateUpdateAction<TState> Create<TState, TArgument>(Func<TState, TArgument, TState> callback, TArgument argument,
        StateUpdateConcurrency mode = StateUpdateConcurrency.a) where TState : class
    {
        var handler = new ArgumentTransform<TState, TArgument>();
        handler.Callback = callback;
        return new StateUpdateAction<TState>(handler.Apply, argument, mode);
    }

    /// <summary>
    /// The compiler picks this overload over the synchronous one by the callback's
    /// Task&lt;TState&gt; return type.
    /// </summary>
    public static AsyncStateUpdateAction<TState> Create<TState>(Func<TState, Task<TState>> callback, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
        where TState : class
    {
        var handler = new AsyncTransform<TState>();
        handler.Callback = callback;
        return new AsyncStateUpdateAction<TState>(handler.Apply, mode);
    }

    public static AsyncStateUpdateAction<TState> Create<TState, TArgument>(Func<TState, Task<TState>> callback, TArgument argument,
        StateUpdateConcurrency mode = StateUpdateConcurrency.a) where TState : class
    {
        var handler = new ArgumentIgnoringAsyncTransform<TState, TArgument>();
        handler.Callback = callback;
        return new AsyncStateUpdateAction<TState>(handler.Apply, argument, mode);
    }

    public static AsyncStateUpdateAction<TState> Create<TState, TArgument>(Func<TState, TArgument, Task<TState>> callback, TArgument argument,
        StateUpdateConcurrency mode = StateUpdateConcurrency.a) where TState : class
    {
        var handler = new ArgumentAsyncTransform<TState, TArgument>();
        handler.Callback = callback;
        return new AsyncStateUpdateAction<TState>(handler.Apply, argument, mode);
    }

    private sealed class Transform<TState> where TState : class
    {
        public Func<TState, TState> Callback;
        
        internal TState Apply(TState state) => this.Callback(state);
    }

    private sealed class ArgumentIgnoringTransform<TState, TArgument> where TState : class
    {
        public Func<TState, TState> Callback;
        
        /// <summary>
        /// Has the same signature as ArgumentTransform.Apply, so both fit the same action
        /// constructor; the argument is ignored.
        /// </summary>
        internal TState Apply(TState state, object argument) => 
            this.Callback.Invoke(state);
    }

    private sealed class ArgumentTransform<TState, TArgument> where TState : class
    {
        public Func<TState, TArgument, TState> Callback;

        /// <summary>
        /// A non-TArgument object throws InvalidCastException; for a value-type TArgument, a null
        /// argument throws NullReferenceException on unboxing.
        /// </summary>
        internal TState Apply(TState state, object argument) => 
            this.Callback.Invoke(state, (TArgument)argument);
    }

    private sealed class AsyncTransform<TState> where TState : class
    {
        public Func<TState, Task<TState>> Callback;

        /// <summary>
        /// Returns the callback's task without awaiting it.
        /// </summary>
        internal Task<TState> Apply(TState state) => 
            this.Callback.Invoke(state);
    }

    private sealed class ArgumentIgnoringAsyncTransform<TState, TArgument> where TState : class
    {
        public Func<TState, Task<TState>> Callback;

        internal Task<TState> Apply(TState state, object argument) => 
            this.Callback.Invoke(state);
    }

    private sealed class ArgumentAsyncTransform<TState, TArgument> where TState : class
    {
        public Func<TState, TArgument, Task<TState>> Callback;

        /// <summary>
        /// Async counterpart of ArgumentTransform.Apply, with the same cast rules for the argument.
        /// </summary>
        internal Task<TState> Apply(TState state, object argument) => 
            this.Callback.Invoke(state, (TArgument)argument);
    }
}

#pragma warning restore CS1591
