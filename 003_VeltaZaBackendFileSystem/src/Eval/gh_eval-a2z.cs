using System;

namespace VeltaZa.Backend.FileSystem.Eval;

internal static class FilterExtensions
{
    /// <summary>
    ///     Evaluates whether this <see cref="gh_eval_a21" /> instance is a
    ///     <see langword="&quot;positive&quot;" /> result.
    /// </summary>
    /// <param name="filterer"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public static bool eval_a(this gh_eval_a21 filterer, gh_eval_a26 context) =>
        filterer.a(in context) == gh_eval_a23.eval_c;


    /// <summary>
    ///     Evaluates whether this <see cref="gh_eval_a21" /> instance is a
    ///     <see langword="&quot;positive&quot;" /> result.
    /// </summary>
    /// <param name="filterer"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool eval_a(this gh_eval_a21 filterer, string path) =>
        filterer.nk(path) == gh_eval_a23.eval_c;

    /// <summary>
    ///     Evaluates whether the <see cref="FilterDefinition" /> matches the context.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="filter"></param>
    /// <returns>
    ///     <i>
    ///         <see langword="true" /> if the filter matches, otherwise
    ///         <see langword="false" />.
    ///     </i>
    /// </returns>
    public static bool Matches(gh_eval_a26 context, FilterDefinition filter)
    {
        if (context.a != 0 && (filter.SupportedFileSystemSystemType & context.a) == 0)
        {
            return false;
        }

        return filter.Evaluate(context) == gh_eval_a22.b;
    }

    /// <summary>
    ///     Evaluates the filters against the context and returns the result only.
    /// </summary>
    /// <param name="context">Flagged mask.</param>
    /// <param name="filters">Collection of filter expressions.</param>
    internal static gh_eval_a23 b<TFilter>(gh_eval_a26 context, TFilter[] filters)
        where TFilter : FilterDefinition
    {
        var result = eval_a(context, filters);

        return result.Result;
    }

    internal static FilterMatch<TFilter> eval_a<TFilter>(gh_eval_a26 context, TFilter[] filters)
        where TFilter : FilterDefinition
    {
        if (filters == null)
        {
            return new(default(TFilter), gh_eval_a23.eval_a);
        }

        if (filters.Length == 0)
        {
            return new(default(TFilter), gh_eval_a23.eval_a);
        }

        for (var index = 0; index < filters.Length; index++)
        {
            var filter = filters[index];

            if (context.a != 0 && (filter.SupportedFileSystemSystemType & context.a) == 0)
            {
                continue;
            }

            switch (filter.Evaluator.Invoke(new(context, filter)))
            {
                case gh_eval_a22.a:
                case gh_eval_a22.c:
                    continue;
                case gh_eval_a22.b:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var flags = filter.FilterFlags;

            if (flags == gh_eval_ax9.Include)
            {
                return new(filter, gh_eval_a23.eval_b);
            }

            if (flags == gh_eval_ax9.Exclude)
            {
                return new(filter, gh_eval_a23.eval_c);
            }

            throw new ArgumentOutOfRangeException();
        }

        return new(default(TFilter), gh_eval_a23.eval_a);
    }
}
