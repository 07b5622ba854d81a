using System;

namespace PelreTor.Redux;

internal static class SelectorFactory
{
    public static IStateSelector<TInput, TOutput> eval_a<TInput, TOutput>(Func<TInput, TOutput> function)
    {
        return new FuncSelector<TInput, TOutput>(function);
    }
}
