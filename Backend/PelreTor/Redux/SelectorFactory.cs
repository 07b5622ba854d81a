/*
 * Builds selectors from plain functions, hiding the concrete FuncSelector behind the
 * IStateSelector interface.
 */
using System;

namespace PelreTor.Redux;

internal static class SelectorFactory
{
    public static IStateSelector<TInput, TOutput> Create<TInput, TOutput>(Func<TInput, TOutput> function)
    {
        return new FuncSelector<TInput, TOutput>(function);
    }
}
