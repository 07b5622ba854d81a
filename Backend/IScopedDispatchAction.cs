/// <summary>
/// Marks an action type that may be dispatched through a service scope's dispatcher (StoreDispatchExtensions).
/// </summary>
internal interface IScopedDispatchAction
{
}
