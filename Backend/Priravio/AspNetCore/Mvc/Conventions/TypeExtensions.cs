namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// Reflection helpers of the type questions (<see cref="HttpClientBoundaryMethodGenerator"/>).
/// </summary>
internal static class TypeExtensions
{
    /// <summary>
    /// The closed forms of the generic interface <paramref name="genericInterface"/> that <paramref name="type"/>
    /// implements (the type itself included when it is one).
    /// </summary>
    public static List<Type> FindInterfaceTypes(this Type type, Type genericInterface)
    {
        var interfaces = type.IsInterface ? type.GetInterfaces().Prepend(type) : type.GetInterfaces();
        return interfaces.Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface).Distinct().ToList();
    }
}
