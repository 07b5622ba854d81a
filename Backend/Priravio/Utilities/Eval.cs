/*
 * Orders items by the dependencies declared on their types through DependsOn attributes. Each item
 * is keyed by a selected type, so repeated types are rejected first; dependency types are then
 * resolved per item and mapped back to items before the list is topologically sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bee.Core.Utils;

namespace Priravio.Utilities;

public interface IDependsOnAttribute
{
    Type[] GetDependedTypes();
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal class DependsOnAttribute(params Type[] types) : Attribute, IDependsOnAttribute
{
    /// <summary>
    /// A null params array becomes an empty array, so Types is never null.
    /// </summary>
    private readonly Type[] types = types ?? [];
    public Type[] Types => types;

    public virtual Type[] GetDependedTypes() => Types;
}

// NOTE See https://en.wikipedia.org/wiki/Topological_sorting

internal static class Eval
{
    public static List<TItem> TopologicalSort<TItem>(IEnumerable<TItem> source, Func<TItem, Type> typeSelector, bool ignoreMissing = true)
    {
        var l = source.ToList();

        // Checked before building the dictionary so the error names every repeated type.
        var duplicates = l.GroupBy(typeSelector).Where(x => x.Count() > 1).Select(x => x.Key.FullName ?? x.Key.Name).ToArray();
        if (duplicates.Length > 0)
            throw new ArgumentException("Duplicate item types found: " + string.Join(", ", duplicates));

        var d = l.ToDictionary(typeSelector);

        IEnumerable<TItem> Selector(TItem item)
        {
            var types = AttributeTypeResolver.GetDependedTypes(typeSelector(item));

            // With ignoreMissing set, dependencies that have no item are dropped silently instead
            // of failing.
            if (!ignoreMissing)
            {
                var missing = types.Where(x => !d.ContainsKey(x)).ToArray();
                if (missing.Length > 0)
                    throw new ArgumentException($"Could not find depended types for {typeSelector(item).FullName}: " + string.Join(", ", missing.Select(x => x.FullName ?? x.Name)));
            }

            // Maps each depended type to the item keyed by it, skipping types with no item.
            return types.Where(d.ContainsKey).Select(x => d[x]);
        }

        return l.TopologicalSort(Selector).ToList();
    }
    public static List<Type> TopologicalSort(IEnumerable<Type> source, bool ignoreMissing = true)
    {
        // The identity selector makes each type its own key.
        return TopologicalSort<Type>(source, x => x, ignoreMissing);
    }
}
