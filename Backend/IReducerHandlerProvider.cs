using System.Collections.Generic;

/// <summary>
/// Provides the reducers of a store.
/// </summary>
internal interface IReducerHandlerProvider<TState> where TState : class
{
    IEnumerable<ReducerHandler<TState>> GetReducers();
}
