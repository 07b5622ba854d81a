/*
 * Helpers that test whether a search object carries a named sort and narrow items by directory
 * filters.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem.Searching;

internal static class FileSearchExtensions
{
    public static bool HasSort(this gh_eval_au0 source)
    {
        return HasSort(source.eval_o());
    }

    /// <summary>
    /// True only when a sort exists and has a non-empty name; a null sort, or a null or empty name,
    /// gives false.
    /// </summary>
    public static bool HasSort(this gh_eval_arb source)
    {
        var sort = ((gh_eval_iz)source).eval_l();

        if (sort == null)
        {
            return false;
        }

        var name = sort.Name;

        if (name == null)
        {
            return false;
        }
        else
        {
            return name.Length > 0;
        }
    }

    public static IEnumerable<gh_eval_axl> FilterByDirectories(gh_eval_arb source, IEnumerable<gh_eval_axt> filters)
    {
        return FilterByDirectories(source.eval_k(), filters);
    }

    /// <summary>
    /// Keeps items whose directory passes eval_g against any filter's directory, so an empty filter
    /// list keeps nothing; null items give an empty array, and the filtering is deferred until
    /// enumeration.
    /// </summary>
    public static IEnumerable<gh_eval_axl> FilterByDirectories(gh_eval_axl[] items, IEnumerable<gh_eval_axt> filters)
    {
        if (items != null)
        {
            return items.Where(delegate(gh_eval_axl item)
            {
                return filters.Any(delegate(gh_eval_axt filter)
                {
                    return gh_eval_ac1.eval_g(item.Directory, filter.Directory);
                });
            });
        }
        else
        {
            return System.Array.Empty<gh_eval_axl>();
        }
    }
}
