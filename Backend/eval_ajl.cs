/*
 * Computes reflection data for T once, in the static constructor that runs on first use of each
 * closed TypeMetadataCache<T>, and exposes it as static fields. It collects T's public properties
 * and fields, then walks the base-class chain to add properties declared there but missing so far.
 * It bundles the results into a TypeMetadata and stores that in the shared registry when one
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal class TypeMetadataCache<T> {
    public static readonly Type TargetType = typeof(T);

    public static readonly Type[] GenericArguments = TargetType.GetGenericArguments();

    public static readonly PropertyInfo[] AllProperties;

    public static readonly PropertyInfo[] Properties;

    public static readonly FieldInfo[] Fields;

    public static readonly TypeCode Code = Type.GetTypeCode(TargetType);

    public static readonly TypeMetadata Metadata;

    static TypeMetadataCache() {
        var properties = TargetType.GetProperties();

        Properties = properties ?? Array.Empty<PropertyInfo>();

        var fields = TargetType.GetFields();

        Fields = fields ?? Array.Empty<FieldInfo>();

        var allProperties = new List<PropertyInfo>(Properties);

        var baseType = TargetType.BaseType;

        while (baseType != null) {
            var baseProperties = baseType.GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);

            if (baseProperties is { Length: > 0 }) {
                foreach (var baseProperty in baseProperties) {
                    // A property reached both through the derived type and through its base has
                    // the same declaring type and metadata token, so this test keeps it from being
                    // added twice.
                    if (!allProperties.Exists(p => p.DeclaringType == baseProperty.DeclaringType
                                                   && p.MetadataToken == baseProperty.MetadataToken)) {
                        allProperties.Add(baseProperty);
                    }
                }
            }

            baseType = baseType.BaseType;
        }

        AllProperties = allProperties.ToArray();
        Metadata = new TypeMetadata(
            TargetType, GenericArguments, Properties, AllProperties,
            Fields, Code, default(T));

        var registry = TypeMetadataRegistry.Entries;
        // Registration is skipped while the registry is null; an existing entry for the type is
        // overwritten.
        if (registry != null) {
            registry[TargetType] = Metadata;
        }
    }
}
