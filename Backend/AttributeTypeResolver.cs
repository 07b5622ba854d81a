/*
 * Collects the distinct types named by every IDependsOnAttribute on a type, inherited attributes
 * included, keeping first-seen order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Priravio.Utilities;

internal static class AttributeTypeResolver
{
    public static IReadOnlyList<Type> GetDependedTypes(Type type)
    {
        return type.GetCustomAttributes(inherit: true)
            .OfType<IDependsOnAttribute>()
            .SelectMany(attr => attr.GetDependedTypes())
            .Distinct()
            .ToList();
    }
}
