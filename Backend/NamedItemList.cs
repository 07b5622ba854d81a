/*
 * Wraps a fixed SegmentWord array with an optional name and exposes it as a read-only collection.
 * Elements can still be changed through the by-reference indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerDisplay("Items = {Items}, Count={Count}")]
internal class NamedItemList(string name, SegmentWord[] items) : IReadOnlyCollection<SegmentWord>
{
	private readonly string name = name;

	public readonly SegmentWord[] Items = items;

	/// <summary>
	/// A shared empty instance; its Name is null because the array-only constructor passes null.
	/// </summary>
	public static readonly NamedItemList Empty = new NamedItemList();

	/// <summary>
	/// Count and Length both take the array length once, at construction.
	/// </summary>
	public readonly int Count = items.Length;

	public readonly int Length = items.Length;

	public NamedItemList()
		: this(Array.Empty<SegmentWord>())
	{
	}

	public NamedItemList(SegmentWord[] items)
		: this(null, items)
	{
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	/// <summary>
	/// Returns a reference into Items, so callers can modify elements in place.
	/// </summary>
	public ref SegmentWord this[int index]
	{
		get
		{
			return ref Items[index];
		}
	}

	/// <summary>
	/// Hands back the same array rather than a copy, so writes to it show up in this list.
	/// </summary>
	public static implicit operator SegmentWord[](NamedItemList list)
	{
		return list.Items;
	}

	int IReadOnlyCollection<SegmentWord>.Count
	{
		get
		{
			return Count;
		}
	}

	public IEnumerator<SegmentWord> GetEnumerator()
	{
		return ((IEnumerable<SegmentWord>)Items).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
