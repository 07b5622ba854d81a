using System;
using System.Collections.Generic;
using System.Reflection;

class TypeInfoCache<T>
{
    public static readonly Type a;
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
        a = typeof(T);
        GenericArguments = a.GetGenericArguments();

        var properties = a.GetProperties();
        if (properties == null)
        {
            properties = new PropertyInfo[0];
        }
        Properties = properties;

        var fields = a.GetFields();
        if (fields == null)
        {
            fields = new FieldInfo[0];
        }
        Fields = fields;
        Code = Type.GetTypeCode(a);

        var allProperties = new List<PropertyInfo>(Properties);
        var baseType = a.BaseType;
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
            a,
            GenericArguments,
            Properties,
            AllProperties,
            Fields,
            Code,
            (object)default(T)
        );

        if (TypeInfoRegistry.Entries != null)
        {
            TypeInfoRegistry.Entries[a] = Entry;
        }
    }
}
