/*
 * Provides DisplayAttribute lookups for members, enum values and types. Display data for each T is
 * gathered once, by the nested cache's static constructor, into two dictionaries keyed by field
 * name. The generic GetEnum helpers then read those dictionaries by the value's ToString text. The
 * non-generic overloads reflect on each call instead. GetDisplayName for types falls back to the
 * plain type name.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Priravio.Core.Attributes;

namespace Priravio.Core.Extensions;

/// <summary>
/// 枚举工具类
/// </summary>
internal static class EnumUtility
{
    /// <summary>
    /// 枚举成员Display属性缓存
    /// </summary>
    private class DisplayCache<T>
    {
        /// <summary>
        /// Both maps hold only fields that carry a DisplayAttribute, keyed by field name. They are
        /// filled once per closed T and only read afterwards.
        /// </summary>
        private static readonly Dictionary<string, DisplayAttribute> displayAttributes;

        private static readonly Dictionary<string, string> displayNames;

        static DisplayCache()
        {
            FieldInfo[] fields = eval_ajl<T>.eval_g.eval_e;
            // When the field array from eval_ajl<T>.eval_g.eval_e is null, both maps are still
            // created empty, so later lookups return null instead of throwing.
            if (fields != null)
            {
                displayAttributes = new Dictionary<string, DisplayAttribute>(fields.Length);
                displayNames = new Dictionary<string, string>(fields.Length);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo fieldInfo = fields[i];
                    // Fields without the attribute are skipped, so their values resolve to null in
                    // both lookups.
                    DisplayAttribute displayAttribute = GetDisplayAttribute(fieldInfo);
                    if (displayAttribute == null)
                    {
                        continue;
                    }

                    displayAttributes.Add(fieldInfo.Name, displayAttribute);
                    displayNames.Add(fieldInfo.Name, displayAttribute.Name);
                }
                return;
            }
            displayNames = new Dictionary<string, string>();
            displayAttributes = new Dictionary<string, DisplayAttribute>();
        }

        public static string GetName(T value)
        {
            // The lookup uses the ToString text, so a value whose text matches no stored field
            // name, such as an undefined numeric enum value, yields null.
            string key = value.ToString();
            if (!displayNames.TryGetValue(key, out var name))
            {
                return null;
            }

            return name;
        }

        public static DisplayAttribute GetAttribute(T value)
        {
            string key = value.ToString();
            if (!displayAttributes.TryGetValue(key, out var attribute))
            {
                return null;
            }

            return attribute;
        }
    }

    /// <summary>
    /// 获取成员的Display属性
    /// </summary>
    public static DisplayAttribute GetDisplayAttribute(this MemberInfo memberInfo)
    {
        if (memberInfo == null)
        {
            throw new ArgumentNullException("memberInfo");
        }

        return eval_ajh.eval_b<DisplayAttribute>(memberInfo, true);
    }

    /// <summary>
    /// 获取字段的Display属性
    /// </summary>
    public static DisplayAttribute GetDisplayAttribute(this FieldInfo fieldInfo)
    {
        if (fieldInfo == null)
        {
            throw new ArgumentNullException("fieldInfo");
        }

        return eval_ajh.eval_b<DisplayAttribute>((MemberInfo)fieldInfo, true);
    }

    /// <summary>
    /// 获取方法的Display属性
    /// </summary>
    public static DisplayAttribute GetDisplayAttribute(this MethodInfo methodInfo)
    {
        if (methodInfo == null)
        {
            throw new ArgumentNullException("methodInfo");
        }

        return eval_ajh.eval_b<DisplayAttribute>((MemberInfo)methodInfo, true);
    }

    /// <summary>
    /// 获取属性的Display属性
    /// </summary>
    public static DisplayAttribute GetDisplayAttribute(this PropertyInfo propertyInfo)
    {
        if (propertyInfo == null)
        {
            throw new ArgumentNullException("propertyInfo");
        }

        return eval_ajh.eval_b<DisplayAttribute>((MemberInfo)propertyInfo, true);
    }

    /// <summary>
    /// 获取枚举成员的Display属性
    /// </summary>
    public static DisplayAttribute GetEnumDisplayAttribute<T>(T value)
    {
        // Goes through the per-T cache, so reflection happens only when the cache for T is first
        // built.
        return DisplayCache<T>.GetAttribute(value);
    }

    /// <summary>
    /// 获取成员的Display名称，没有Display属性时返回null
    /// </summary>
    public static string GetDisplayName(this MemberInfo memberInfo)
    {
        if (memberInfo == null)
        {
            throw new ArgumentNullException("methodInfo");
        }

        DisplayAttribute displayAttribute = eval_ajh.eval_b<DisplayAttribute>(memberInfo, true);
        // A missing attribute and an attribute with no Name both give null here; only
        // GetDisplayAttribute tells them apart.
        if (displayAttribute == null)
        {
            return null;
        }

        return displayAttribute.Name;
    }

    /// <summary>
    /// 获取字段的Display名称
    /// </summary>
    public static string GetDisplayName(this FieldInfo fieldInfo)
    {
        // The cast selects the MemberInfo overload; without it the call would resolve to this same
        // method and recurse.
        return GetDisplayName((MemberInfo)fieldInfo);
    }

    /// <summary>
    /// 获取枚举成员的Display名称
    /// </summary>
    public static string GetEnumDisplayName<T>(T value)
    {
        return DisplayCache<T>.GetName(value);
    }

    /// <summary>
    /// Reflects on every call rather than using the cache, and returns an empty string rather than
    /// null when the value is null.
    /// </summary>
    public static string GetDisplayName(this Enum value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        // A value whose ToString is not a single field name, such as a combined flags value "A, B"
        // or an undefined number, finds no field and gives an empty string.
        FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
        if (fieldInfo == null)
        {
            return string.Empty;
        }

        return fieldInfo.GetDisplayName();
    }

    public static string GetDisplayName(this Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }

        DisplayTypeProviderAttribute customAttribute = eval_ajh.eval_b<DisplayTypeProviderAttribute>((MemberInfo)type, true);
        if (customAttribute != null)
        {
            return customAttribute.GetTypeName(type);
        }

        // Without the provider attribute the raw CLR name is used, for example "List`1" for
        // List<int>.
        return type.Name;
    }
}
