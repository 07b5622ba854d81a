using System.Linq;
using VeltaZa;

namespace Priravio.DependencyInjection;

internal static class IocResolverExtensions
{
    /// <summary>Resolves the service of type <typeparamref name="T"/> for one use (dispose the wrapper after).</summary>
    public static DisposableObjectWrapper<T> ResolveAsDisposable<T>(this IIocResolver resolver)
    {
        return new DisposableObjectWrapper<T>(resolver.ResolveAll<T>().First());
    }
}
