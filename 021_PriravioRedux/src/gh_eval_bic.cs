internal struct gh_eval_bic<T>
{
    public readonly T a;

    public readonly int eval_b;

    public gh_eval_bic(T value, int index)
    {
        this.a = value;
        this.eval_b = index;
    }
}
