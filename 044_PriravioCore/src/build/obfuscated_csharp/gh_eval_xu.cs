using System;
using System.Linq;
using System.Collections.Generic;

internal static class AttributeTypeResolver
{
    public static IReadOnlyList<Type> GetDeclaredTypes(Type type)
    {
        return type.GetCustomAttributes(inherit: true)
            .OfType<gh_eval_xx>()
            .SelectMany(attr => attr.eval_fb())
            .Distinct()
            .ToList();
    }
}
