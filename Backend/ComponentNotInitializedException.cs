/// <summary>
/// A component was used before it was initialized (e.g. a predictor provider before its Init).
/// </summary>
internal class ComponentNotInitializedException : InvalidOperationException
{
    public ComponentNotInitializedException(Type componentType, string message)
        : base($"{componentType.FullName}: {message}")
    {
        ComponentType = componentType;
    }

    public Type ComponentType { get; }
}
