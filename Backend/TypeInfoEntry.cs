using System;
using System.Linq.Expressions;
using System.Reflection;

struct TypeInfoEntry
{
    public readonly Type TargetType;
    public readonly Type[] GenericArguments;
    public readonly PropertyInfo[] AllProperties;
    public readonly PropertyInfo[] Properties;
    public readonly FieldInfo[] Fields;
    public readonly TypeCode Code;
    public readonly object DefaultValue;

    public TypeInfoEntry(
        Type targetType,
        Type[] genericArguments,
        PropertyInfo[] properties,
        PropertyInfo[] allProperties,
        FieldInfo[] fields,
        TypeCode code,
        object defaultValue
    )
    {
        TargetType = targetType;
        GenericArguments = genericArguments;
        Properties = properties;
        AllProperties = allProperties;
        Fields = fields;
        Code = code;
        DefaultValue = defaultValue;
    }

    public object CreateInstance()
    {
        return Activator.CreateInstance(TargetType);
    }
}
