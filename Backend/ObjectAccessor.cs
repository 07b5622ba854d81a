/// <summary>
/// Holds an object registered in the service collection before it can be resolved (e.g. the application builder, configuration actions).
/// </summary>
internal class ObjectAccessor<T>
{
    private readonly T value;

    public ObjectAccessor()
    {
    }

    public ObjectAccessor(T value)
    {
        this.value = value;
    }

    /// <summary>The object held.</summary>
    public T GetValue()
    {
        return this.value;
    }
}
