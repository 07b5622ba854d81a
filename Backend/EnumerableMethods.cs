/*
 * Finds three open generic methods on Enumerable by reflection once, when the class is first used.
 * Callers can then close them over an element type with MakeGenericMethod.
 */
using System.Reflection;
using System.Linq;

internal static class EnumerableMethods
{
    /// <summary>
    /// The two-parameter check picks Contains(source, value) over the overload that also takes a
    /// comparer. If nothing matched, First would throw during type initialization.
    /// </summary>
    public static readonly MethodInfo Contains = typeof(Enumerable).GetMethods(BindingFlags.Static | BindingFlags.Public).First((MethodInfo method) => method.Name == "Contains" && method.GetParameters().Length == 2);

    public static readonly MethodInfo Cast = typeof(Enumerable).GetMethods(BindingFlags.Static | BindingFlags.Public).First((MethodInfo method) => method.Name == "Cast" && method.IsGenericMethodDefinition && method.GetParameters().Length == 1);

    public static readonly MethodInfo ToArray = typeof(Enumerable).GetMethods(BindingFlags.Static | BindingFlags.Public).First((MethodInfo method) => method.Name == "ToArray" && method.IsGenericMethodDefinition && method.GetParameters().Length == 1);
}
