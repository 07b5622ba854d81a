using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Collection helpers.
/// </summary>
internal static class CollectionItemExtensions
{
	/// <summary>Adds <paramref name="item"/> unless the collection already contains it; tells whether it was added.</summary>
	public static bool AddIfNotContains<T>(ICollection<T> source, T item)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		if (source.Contains(item))
		{
			return false;
		}
		source.Add(item);
		return true;
	}

	/// <summary>Adds each of <paramref name="items"/> the collection does not contain yet; returns the items added.</summary>
	public static IEnumerable<T> AddRangeIfNotContains<T>(this ICollection<T> source, IEnumerable<T> items)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		List<T> added = new List<T>();
		foreach (T item in items)
		{
			if (AddIfNotContains(source, item))
			{
				added.Add(item);
			}
		}
		return added;
	}

	/// <summary>Removes the items that match <paramref name="predicate"/>; returns the items removed.</summary>
	public static IList<T> RemoveAll<T>(this ICollection<T> source, Func<T, bool> predicate)
	{
		List<T> removed = source.Where(predicate).ToList();
		foreach (T item in removed)
		{
			source.Remove(item);
		}
		return removed;
	}
}
