using System;

namespace VeltaZa.Backend.FileSystem.Eval;

internal static class FilterExtensions
{
    /// <summary>
    ///     Evaluates whether this <see cref="IFileSystemFilter" /> instance is a
    ///     <see langword="&quot;positive&quot;" /> result.
    /// </summary>
    /// <param name="filterer"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public static bool IsExcluded(this IFileSystemFilter filterer, FilterEntry context) =>
        filterer.a(in context) == FilterResult.eval_c;


    /// <summary>
    ///     Evaluates whether this <see cref="IFileSystemFilter" /> instance is a
    ///     <see langword="&quot;positive&quot;" /> result.
    /// </summary>
    /// <param name="filterer"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool IsExcluded(this IFileSystemFilter filterer, string path) =>
        filterer.Evaluate(path) == FilterResult.eval_c;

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
    public static bool Matches(FilterEntry context, FilterDefinition filter)
    {
        if (context.Kind != 0 && (filter.SupportedFileSystemSystemType & context.Kind) == 0)
        {
            return false;
        }

        return filter.Evaluate(context) == FilterEvaluation.b;
    }

    /// <summary>
    ///     Evaluates the filters against the context and returns the result only.
    /// </summary>
    /// <param name="context">Flagged mask.</param>
    /// <param name="filters">Collection of filter expressions.</param>
    internal static FilterResult b<TFilter>(FilterEntry context, TFilter[] filters)
        where TFilter : FilterDefinition
    {
        var result = FindMatch(context, filters);

        return result.Result;
    }

    internal static FilterMatch<TFilter> FindMatch<TFilter>(FilterEntry context, TFilter[] filters)
        where TFilter : FilterDefinition
    {
        if (filters == null)
        {
            return new(default(TFilter), FilterResult.eval_a);
        }

        if (filters.Length == 0)
        {
            return new(default(TFilter), FilterResult.eval_a);
        }

        for (var index = 0; index < filters.Length; index++)
        {
            var filter = filters[index];

            if (context.Kind != 0 && (filter.SupportedFileSystemSystemType & context.Kind) == 0)
            {
                continue;
            }

            switch (filter.Evaluator.Invoke(new(context, filter)))
            {
                case FilterEvaluation.a:
                case FilterEvaluation.c:
                    continue;
                case FilterEvaluation.b:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var flags = filter.FilterFlags;

            if (flags == FilterFlags.Include)
            {
                return new(filter, FilterResult.eval_b);
            }

            if (flags == FilterFlags.Exclude)
            {
                return new(filter, FilterResult.eval_c);
            }

            throw new ArgumentOutOfRangeException();
        }

        return new(default(TFilter), FilterResult.eval_a);
    }
}
