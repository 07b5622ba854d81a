using Priravio.Utilities;

namespace Priravio.Extensions;

/// <summary>
/// List helpers of the <see cref="ExtensionManager" />: the extensions ordered so that each comes after those it depends on,
/// and one of them moved to a given place.
/// </summary>
internal static class ExtensionListExtensions
{
    public static List<T> SortByDependencies<T>(this IEnumerable<T> source, Func<T, Type> typeSelector, bool ignoreMissing = true)
        => Eval.TopologicalSort(source, typeSelector, ignoreMissing);

    public static void MoveItem<T>(this List<T> source, Predicate<T> selector, int targetIndex)
    {
        var currentIndex = source.FindIndex(selector);
        if (currentIndex < 0 || currentIndex == targetIndex)
        {
            return;
        }

        var item = source[currentIndex];
        source.RemoveAt(currentIndex);
        source.Insert(targetIndex, item);
    }
}
