/*
 * Gathers the service types a type exposes from every IServiceTypesProvider attribute on it,
 * inherited ones included. It falls back to a shared default provider when there are none.
 */
using Priravio.Base.Attributes;

namespace Priravio.Base;

internal static class ReflectionExtensions
{
    private static readonly ServiceTypesAttribute DefaultServiceTypes =
        new ServiceTypesAttribute(Array.Empty<Type>()) { IncludeSelf = true, IncludeDefaults = true };

    public static List<Type> GetInterfacesAndAttributes(this Type type)
    {
        // Distinct drops types reported by more than one provider.
        return type.GetCustomAttributes(true)
            .OfType<IServiceTypesProvider>()
            .DefaultIfEmpty(DefaultServiceTypes)
            .SelectMany(provider => provider.GetExposedServiceTypes(type))
            .Distinct().ToList();
    }
}
