/*
 * Copies a sequence into a new list in one pass, calling the optional start and end hooks with
 * each element's zero-based index.
 */
using System;
using System.Collections.Generic;


namespace Priravio.Core.Extensions;

/// <summary>
///     <see cref="System.Collections.Generic.IEnumerable{T}" />
///     扩展方法集
/// </summary>
internal static class EnumerableExtensions
{
	/// <summary>
	///     <see cref="System.Collections.Generic.IEnumerable{T}" />
	///     扩展方法集
	/// </summary>
	public static List<T> ForEach<T>(this IEnumerable<T> source, Action<int> start = null, Action<int, T> end = null)
	{
		// A null source returns null rather than an empty list.
		if (source is null)
			return default;

		var list = new List<T>();
		var it = source.GetEnumerator();
		try
		{
			var i  = 0;
			while (true)
			{
				if (!it.MoveNext())
					break;
				start?.Invoke(i);

				var current = it.Current;
				list.Add(current);
				// The end hook runs after the add, so the list already holds the current element.
				end?.Invoke(i, current);
				i++;
			}
		}
		finally
		{
			it?.Dispose();
		}

		return list;
	}
}
