/// <summary>
/// Dispatch mode of a store: <c>eval_a</c> reduces on the caller's thread without a gate,
/// <c>b</c> serializes dispatches through the store's gate.
/// </summary>
internal enum StoreDispatchMode
{
    eval_a = 0,
    b = 1
}
