/// <summary>
/// Immutable pair of a state value and an integer count.
/// </summary>
internal struct ReduceResult<T>
{
    public readonly T State;

    public readonly int AppliedCount;

    public ReduceResult(T value, int index)
    {
        this.State = value;
        this.AppliedCount = index;
    }
}
