using System;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// A state store: its state, and a change of it (the reducer gets the state and answers the next one).
/// </summary>
interface IReduxStore<T> where T : class
{
    T State { get; }

    T Dispatch(Func<T, T> reduce);
}
