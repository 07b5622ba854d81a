using System;

namespace PelreTor.Redux;

internal static class gh_eval_bhf
{
    public static gh_eval_bhc<TInput, TOutput> eval_a<TInput, TOutput>(Func<TInput, TOutput> function)
    {
        return new gh_eval_bhe<TInput, TOutput>(function);
    }
}
