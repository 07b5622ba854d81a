namespace Priravio.Modularity;

/// <summary>
///     Injected into a class that the container builds without an explicit registration: names the class it was built for.
/// </summary>
public abstract class AutoRegisterInjection
{
    public abstract Type TargetType { get; }
}

public class AutoRegisterInjection<T> : AutoRegisterInjection
{
    public override Type TargetType => typeof(T);
}
