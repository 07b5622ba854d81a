using System;

/// <summary>
/// Subscription to the actions a store dispatches.
/// </summary>
internal interface gh_eval_bhu
{
    IDisposable eval_ao<TAction>(Action<TAction> callback);
}
