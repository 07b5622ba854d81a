using System;
using System.Linq;
using System.Collections.Generic;

internal static class AttributeTypeResolver
{
    public static IReadOnlyList<Type> eval_a(Type type)
    {
        return type.GetCustomAttributes(inherit: true)
            .OfType<gh_eval_xx>()
            .SelectMany(attr => attr.GetDependedTypes())
            .Distinct()
            .ToList();
    }
}
