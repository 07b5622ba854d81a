using System;
using System.Collections.Generic;

/// <summary>
/// Collection helpers.
/// </summary>
internal static class gh_eval_abz
{
	/// <summary>Adds <paramref name="item"/> unless the collection already contains it; tells whether it was added.</summary>
	public static bool eval_a<T>(ICollection<T> source, T item)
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
}
