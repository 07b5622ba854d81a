/*
 * Renders a type as a display name, writing dictionaries recursively as {key:value} and other
 * enumerables as [item]; CreateFull uses full names and Create uses simple names.
 */
namespace Priravio.AspNetCore.Mvc.Conventions;

internal static class DisplayName
{
    public static string CreateFull(Type type)
        => BuildFull(type, new TypeList());

    private static string BuildFull(Type type, ITypeList bindingTypes)
    {
        // The visited set is shared across the whole recursion, so a type that contains itself
        // stops at its plain name instead of recursing forever.
        bindingTypes.Add(type);

        // Dictionaries are tested before enumerables so both key and value appear; if either was
        // already visited, the dictionary falls back to its plain name.
        if (TypeHelper.IsDictionary(type, out Type keyType, out Type valueType))
        {
            if (!bindingTypes.Contains(keyType) && !bindingTypes.Contains(valueType))
                return $"{{{BuildFull(keyType, bindingTypes)}:{BuildFull(valueType, bindingTypes)}}}";
        }
        else if (TypeHelper.IsEnumerable(type, out Type itemType, false))
        {
            if (!bindingTypes.Contains(itemType))
                return "[" + BuildFull(itemType, bindingTypes) + "]";
        }

        return TypeHelper.GetFullName(type);
    }

    public static string Create(Type type)
        => Build(type, new TypeList());

    private static string Build(Type type, ITypeList bindingTypes)
    {
        bindingTypes.Add(type);

        if (TypeHelper.IsDictionary(type, out Type keyType, out Type valueType))
        {
            if (!bindingTypes.Contains(keyType) && !bindingTypes.Contains(valueType))
                return $"{{{Build(keyType, bindingTypes)}:{Build(valueType, bindingTypes)}}}";
        }
        else if (TypeHelper.IsEnumerable(type, out Type itemType, false))
        {
            if (!bindingTypes.Contains(itemType))
                return "[" + Build(itemType, bindingTypes) + "]";
        }

        // Reached for non-collections and for collections whose element type was already visited.
        return TypeHelper.GetSimpleName(type);
    }
}
