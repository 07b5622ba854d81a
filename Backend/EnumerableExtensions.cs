/*
 * Counts the items in a non-generic sequence, with null giving zero.
 */
using System;
using System.Collections;

internal static class EnumerableExtensions {
	public static int GetCount(this IEnumerable source)
	{
		if (source == null) {
			return 0;
		}
		
		// Collections report their count directly, so no enumeration is needed.
		if (source is ICollection collection) {
			return collection.Count;
		}
		
		int count = 0;
		IEnumerator enumerator = source.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				_ = enumerator.Current;
				count++;
			}
		} finally {
			// Non-generic enumerators need not be disposable, so they are disposed only when they
			// support it.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		return count;
	}
}
