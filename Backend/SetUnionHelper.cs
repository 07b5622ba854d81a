using System.Collections.Generic;

internal class SetUnionHelper {
	public static HashSet<T> Union<T>(IEnumerable<T>[] sequences, IEqualityComparer<T> comparer)
	{
		if (sequences == null || sequences.Length == 0) {
			return null;
		}
		
		IEnumerable<T> first = sequences[0];
		if (sequences.Length == 1 && first != null) {
			return new HashSet<T>(first, comparer);
		}
		
		HashSet<T> set = first != null
			? new HashSet<T>(first, comparer)
			: new HashSet<T>(comparer);
		
		for (int index = 1; index < sequences.Length; index++) {
			IEnumerable<T> sequence = sequences[index];
			if (sequence == null) {
				continue;
			}
			
			using (IEnumerator<T> enumerator = sequence.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					T item = enumerator.Current;
					set.Add(item);
				}
			}
		}
		
		return set;
	}
	
	public static HashSet<T> Union<T>(params IEnumerable<T>[] sequences)
	{
		if (sequences == null || sequences.Length == 0) {
			return null;
		}
		
		IEnumerable<T> first = sequences[0];
		if (sequences.Length == 1 && first != null) {
			return new HashSet<T>(first);
		}
		
		HashSet<T> set = first != null
			? new HashSet<T>(first)
			: new HashSet<T>();
		
		for (int index = 1; index < sequences.Length; index++) {
			IEnumerable<T> sequence = sequences[index];
			if (sequence == null) {
				continue;
			}
			
			using (IEnumerator<T> enumerator = sequence.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					T item = enumerator.Current;
					set.Add(item);
				}
			}
		}
		
		return set;
	}
}
