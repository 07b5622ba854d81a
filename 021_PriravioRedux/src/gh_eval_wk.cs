using System;

/// <summary>
/// A dispatch scope of a store, opened by one dispatcher.
/// </summary>
internal interface gh_eval_wk : IDisposable
{
    gh_eval_bhw eval_a { get; }
}
