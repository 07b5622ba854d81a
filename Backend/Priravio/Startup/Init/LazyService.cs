using Castle.MicroKernel;

namespace Priravio.Startup.Init;

/// <summary>
/// <see cref="ILazy{T}"/> over the container: the service is resolved when first asked for.
/// </summary>
internal class LazyService<T> : ILazy<T>
{
    private readonly Lazy<T> _value;

    public LazyService(IKernel kernel)
    {
        _value = new Lazy<T>(() => kernel.Resolve<T>());
    }

    public T GetValue() => _value.Value;
}
