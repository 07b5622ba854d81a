/// <summary>
/// Holds an object registered in the service collection before it can be resolved (e.g. the application builder, configuration actions).
/// </summary>
internal class gh_eval_aal<T>
{
    private readonly T value;

    public gh_eval_aal()
    {
    }

    public gh_eval_aal(T value)
    {
        this.value = value;
    }

    /// <summary>The object held.</summary>
    public T eval_ga()
    {
        return this.value;
    }
}
