namespace VeltaZa.Backend.Tasks;

/// <summary>
/// The background tasks of one kind that are kept: <see cref="OperationsStopOnCanceled"/> holds those that stopped when the
/// program stopped (cancelled before their end), for their task source to resume them at the next start.
/// </summary>
internal interface ITaskOperationCenter<TState> where TState : class
{
    TState OperationsStopOnCanceled { get; }
}
