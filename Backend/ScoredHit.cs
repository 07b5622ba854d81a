/// <summary>
/// A search hit: the item found and its score.
/// </summary>
internal readonly struct ScoredHit<T>
{
    public readonly T Item;

    public readonly float Score;

    public ScoredHit(T item, float score)
    {
        Item = item;
        Score = score;
    }
}
