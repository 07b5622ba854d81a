/*
 * Maps items to a selected flag. The seeding constructor gives all items one flag and throws on
 * duplicate items.
 */
using System.Collections.Generic;
internal class SelectionMap<T> : Dictionary<T, bool> where T : ISupertype<T>
{
    public SelectionMap()
    {
    }
    public SelectionMap(IEnumerable<T> items, bool selected = true)
    {
        foreach (T key in items)
            this.Add(key, selected);
    }
}
