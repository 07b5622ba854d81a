/*
 * Contracts for persisting state and for actions that produce a new state, synchronously or
 * asynchronously, tagged with a trigger and dispatch mode.
 */
using System;
using System.Threading.Tasks;

namespace Priravio.Redux;

internal interface IStatePersistence<T>
{
	Task<T> LoadAsync();

	Task SaveAsync( T state );
}

internal interface IFaultCarrier
{
	Exception Error { get; set; }
}

internal interface IStateAction
{
	object Trigger { get; }

	DispatchMode Mode { get; }
}

internal interface IAsyncStateAction<T> : IStateAction where T : class
{
	Task<T> ApplyAsync( T state );
}

internal interface IStateReducerAction<T> : IStateAction where T : class
{
	T Apply( T state );
}
