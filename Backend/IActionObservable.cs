using System;

/// <summary>
/// Subscription to the actions a store dispatches.
/// </summary>
internal interface IActionObservable
{
    IDisposable eval_ao<TAction>(Action<TAction> callback);
}
