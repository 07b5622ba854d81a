using System;

namespace PelreTor.Redux;

internal sealed class gh_eval_bhe<TInput, TOutput> : gh_eval_bhc<TInput, TOutput>, gh_eval_bhb<TInput, TOutput>
{
    private readonly Func<TInput, TOutput> _function;

    public Func<TInput, TOutput> eval_b()
    {
        return _function;
    }

    public gh_eval_bhe(Func<TInput, TOutput> function)
    {
        _function = function;
    }

    public TOutput qb(TInput input)
    {
        return eval_b().Invoke(input);
    }
}
