using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerDisplay("Items = {Items}, Count={Count}")]
internal class NamedItemList(string name, gh_eval_h8[] items) : IReadOnlyCollection<gh_eval_h8>
{
	private readonly string name = name;

	public readonly gh_eval_h8[] Items = items;

	public static readonly NamedItemList Empty = new NamedItemList();

	public readonly int Count = items.Length;

	public readonly int Length = items.Length;

	public NamedItemList()
		: this(Array.Empty<gh_eval_h8>())
	{
	}

	public NamedItemList(gh_eval_h8[] items)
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

	public ref gh_eval_h8 this[int index]
	{
		get
		{
			return ref Items[index];
		}
	}

	public static implicit operator gh_eval_h8[](NamedItemList list)
	{
		return list.Items;
	}

	int IReadOnlyCollection<gh_eval_h8>.Count
	{
		get
		{
			return Count;
		}
	}

	public IEnumerator<gh_eval_h8> GetEnumerator()
	{
		return ((IEnumerable<gh_eval_h8>)Items).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
