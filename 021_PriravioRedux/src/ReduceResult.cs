internal struct ReduceResult<T>
{
    public readonly T a;

    public readonly int AppliedCount;

    public ReduceResult(T value, int index)
    {
        this.a = value;
        this.AppliedCount = index;
    }
}
