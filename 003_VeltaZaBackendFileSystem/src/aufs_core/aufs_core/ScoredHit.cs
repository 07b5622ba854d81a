/// <summary>
/// A search hit: the item found and its score.
/// </summary>
internal readonly struct ScoredHit<T>
{
    public readonly T a;

    public readonly float b;

    public ScoredHit(T item, float score)
    {
        a = item;
        b = score;
    }
}
