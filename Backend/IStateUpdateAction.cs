/// <summary>
/// A state update dispatched as an action: its payload and how it is applied.
/// </summary>
internal interface IStateUpdateAction
{
    object GetPayload();

    StateUpdateConcurrency GetConcurrency();
}
