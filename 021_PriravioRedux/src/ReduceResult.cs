internal struct ReduceResult<T>
{
    public readonly T a;

    public readonly int eval_b;

    public ReduceResult(T value, int index)
    {
        this.a = value;
        this.eval_b = index;
    }
}
