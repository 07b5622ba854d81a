using System;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// A state store held in memory: its state starts as the given one and changes one dispatch at a time.
/// </summary>
abstract class AbstractRedisStore<T> : IReduxStore<T> where T : class
{
    private readonly object _lock = new();

    protected AbstractRedisStore(T initialState, StoreScope scope)
    {
        State = initialState;
        Scope = scope;
    }

    public T State { get; private set; }

    public StoreScope Scope { get; }

    public T Dispatch(Func<T, T> reduce)
    {
        lock (_lock)
        {
            State = reduce(State);
            return State;
        }
    }
}
