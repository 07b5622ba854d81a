using System;
using System.Threading;

/// <summary>
/// A handle on a value shared by <see cref="gh_eval_bl{T}"/>; disposing it gives the reference back.
/// </summary>
internal sealed class gh_eval_bk<T> : IDisposable where T : class
{
    private gh_eval_bl<T> _owner;

    public readonly T eval_a;

    public gh_eval_bk(T value, gh_eval_bl<T> owner)
    {
        eval_a = value;
        _owner = owner;
    }

    public void Dispose()
    {
        Interlocked.Exchange(ref _owner, null)?.Release();
    }
}
