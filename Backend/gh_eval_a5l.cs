/*
 * Records one named gh_eval_asj item set and compares it with the snapshot taken before it. Each
 * of the two lists counts as matching when it is non-empty and its count equals the same list's
 * count in the previous snapshot, so 3 and 3 match but 0 and 0 do not. Matching lists are kept in
 * Unchanged. HasSameCounts compares both counts, treating a null list as zero.
 */
using System;
using System.Collections.Generic;

internal class ItemSetSnapshot<T> where T : class
{
	private readonly string _name;

	public readonly gh_eval_asj<T> Current;

	public readonly gh_eval_asj<T> Unchanged;

	public readonly bool FirstListMatches;

	public readonly bool SecondListMatches;

	[NonSerialized]
	private string _tag;

	public string Name
	{
		get
		{
			return _name;
		}
	}

	public bool AnyMatches
	{
		get
		{
			return FirstListMatches || SecondListMatches;
		}
	}

	public ItemSetSnapshot(string name, gh_eval_asj<T> current, ItemSetSnapshot<T> previous)
	{
		_name = name;
		// Without a previous snapshot, Unchanged stays null and both flags stay false.
		if (previous != null)
		{
			List<T> first = current.eval_a;
			bool firstMatches = first != null && first.Count > 0 && first.Count == previous.Current.eval_a?.Count;
			List<T> second = current.eval_b;
			bool secondMatches = second != null && second.Count > 0 && second.Count == previous.Current.eval_b?.Count;
			Unchanged = new gh_eval_asj<T>(firstMatches ? current.eval_a : null, secondMatches ? current.eval_b : null);
			FirstListMatches = firstMatches;
			SecondListMatches = secondMatches;
		}
		Current = current;
	}

	public bool HasSameCounts(ItemSetSnapshot<T> other)
	{
		if ((Current.eval_b?.Count ?? 0) != (other.Current.eval_b?.Count ?? 0))
		{
			return false;
		}
		return (Current.eval_a?.Count ?? 0) == (other.Current.eval_a?.Count ?? 0);
	}
}
