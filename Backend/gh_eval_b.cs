/// <summary>
/// Two values logged together as one request.
/// </summary>
internal class gh_eval_b<T1, T2>
{
    public gh_eval_b(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public T1 First { get; }

    public T2 Second { get; }
}
