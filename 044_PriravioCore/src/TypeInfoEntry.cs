using System;
using System.Linq.Expressions;
using System.Reflection;

struct TypeInfoEntry
{
    public readonly Type a;
    public readonly Type[] GenericArguments;
    public readonly PropertyInfo[] eval_c;
    public readonly PropertyInfo[] Properties;
    public readonly FieldInfo[] eval_e;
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
        a = targetType;
        GenericArguments = genericArguments;
        Properties = properties;
        eval_c = allProperties;
        eval_e = fields;
        Code = code;
        DefaultValue = defaultValue;
    }

    public object CreateInstance()
    {
        return Activator.CreateInstance(a);
    }
}
