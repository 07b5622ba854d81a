/*
 * Reflection helpers that build a type name without assembly version details and gather a type's
 * base-class chain.
 */
using System;
using System.Collections.Generic;

internal static class TypeExtensions
{
    public static string GetShortAssemblyQualifiedName(this Type type)
    {
        return type.FullName + ", " + type.Assembly.GetName().Name;
    }

    private static void CollectTypeHierarchy(List<Type> types, Type type, bool includeObject, Type stopAt = null)
    {
        if (type == null)
        {
            return;
        }
        if (type == stopAt)
        {
            return;
        }
        if (!includeObject && type == typeof(object))
        {
            return;
        }
        // Recursing before Add puts the most-base type first: for B : A, the list ends A, B.
        CollectTypeHierarchy(types, type.BaseType, includeObject, stopAt);
        types.Add(type);
    }
}
