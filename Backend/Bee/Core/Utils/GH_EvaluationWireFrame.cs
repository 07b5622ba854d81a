/*
 * Orders items so every dependency comes before its dependents, using a depth-first walk whose
 * shared dictionary tracks each item's state and detects cycles.
 */
using System.Collections.Concurrent;

namespace Bee.Core.Utils;

internal static partial class Extensions
{
    public static List<T> TopologicalSort<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> getDependencies, IEqualityComparer<T> comparer = default) { var result = new List<T>(); var visited = new Dictionary<T, bool>(comparer); foreach (var item in source) Evaluate(item, getDependencies, result, visited); return result; }

    private static void Evaluate<T>(T current, Func<T, IEnumerable<T>> getDependencies, List<T> source, Dictionary<T, bool> visited)
    {
        if (!visited.TryGetValue(current, out bool inProcess))
        {
            // True marks the item as on the current path; meeting it again while true means a
            // cycle, while false means it is already added.
            visited[current] = true;
            foreach (var node in getDependencies(current) ?? Enumerable.Empty<T>()) Evaluate(node, getDependencies, source, visited);
            visited[current] = false;
            // If A depends on B, the result is [B, A].
            source.Add(current);
        }
        else if (inProcess) throw new ArgumentException("Cyclic dependency found! Item: " + current?.ToString());
    }
}
