/*
 * Wraps a delegate as a selector: the constructor stores it once, and Select runs it on each
 * input.
 */
using System;

namespace PelreTor.Redux;

internal sealed class FuncSelector<TInput, TOutput> : IStateSelector<TInput, TOutput>, ISelectorBase<TInput, TOutput>
{
    private readonly Func<TInput, TOutput> _function;

    public Func<TInput, TOutput> GetFunction()
    {
        return _function;
    }

    public FuncSelector(Func<TInput, TOutput> function)
    {
        _function = function;
    }

    public TOutput Select(TInput input)
    {
        // No caching is done here, so the delegate runs again on every call.
        return GetFunction().Invoke(input);
    }
}
