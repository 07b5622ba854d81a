/// <summary>
/// Holds either an item set or a sequence number; each constructor sets one and clears the other.
/// </summary>
internal struct ItemSetEntry<T> where T : class
{
	public long Sequence;

	public gh_eval_asj<T> Items;

	public ItemSetEntry(gh_eval_asj<T> items)
	{
		this.Sequence = 0L;
		this.Items = items;
	}

	public ItemSetEntry(long sequence)
	{
		this.Items = null;
		this.Sequence = sequence;
	}
}
