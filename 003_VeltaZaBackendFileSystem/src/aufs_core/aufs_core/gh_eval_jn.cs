/// <summary>
/// A search hit: the item found and its score.
/// </summary>
internal readonly struct gh_eval_jn<T>
{
    public readonly T a;

    public readonly float b;

    public gh_eval_jn(T item, float score)
    {
        a = item;
        b = score;
    }
}
