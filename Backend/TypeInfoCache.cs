using System;
using System.Collections.Generic;
using System.Reflection;

class TypeInfoCache<T>
{
    public static readonly Type TargetType;
    public static readonly Type[] GenericArguments;
    public static readonly PropertyInfo[] AllProperties;
    public static readonly PropertyInfo[] Properties;
    public static readonly FieldInfo[] Fields;
    public static readonly TypeCode Code;
    public static readonly TypeInfoEntry Entry;

    [NonSerialized]
    private string label;

    static TypeInfoCache()
    {
        TargetType = typeof(T);
        GenericArguments = TargetType.GetGenericArguments();

        var properties = TargetType.GetProperties();
        if (properties == null)
        {
            properties = new PropertyInfo[0];
        }
        Properties = properties;

        var fields = TargetType.GetFields();
        if (fields == null)
        {
            fields = new FieldInfo[0];
        }
        Fields = fields;
        Code = Type.GetTypeCode(TargetType);

        var allProperties = new List<PropertyInfo>(Properties);
        var baseType = TargetType.BaseType;
        while (baseType != null)
        {
            var baseProperties = baseType.GetProperties();
            if (baseProperties != null && baseProperties.Length != 0)
            {
                foreach (var baseProperty in baseProperties)
                {
                    if (!allProperties.Exists(p => p.MetadataToken == baseProperty.MetadataToken && p.Module == baseProperty.Module))
                    {
                        allProperties.Add(baseProperty);
                    }
                }
            }
            baseType = baseType.BaseType;
        }

        AllProperties = allProperties.ToArray();

        Entry = new TypeInfoEntry(
            TargetType,
            GenericArguments,
            Properties,
            AllProperties,
            Fields,
            Code,
            default(T)
        );

        if (TypeInfoRegistry.Entries != null)
        {
            TypeInfoRegistry.Entries[TargetType] = Entry;
        }
    }
}
