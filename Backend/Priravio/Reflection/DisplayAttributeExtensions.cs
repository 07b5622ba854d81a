/*
 * Reads DisplayAttribute from reflection members and enum values, and produces display names for
 * types. The member overloads check for null and then call ReflectionExtensions.GetAttribute with
 * inherit set to true. The generic enum overloads go through EnumDisplayCache<TEnum>, which builds
 * its lookup tables once per enum type, so repeated calls are just dictionary hits keyed by
 * value.ToString(). The non-generic Enum overload reflects on every call. Type names come from
 * TypeNameFormatAttribute when a type carries one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Priravio.Reflection;

internal static class DisplayAttributeExtensions
{

    /// <summary>
    /// Each closed TEnum gets its own static dictionaries. The runtime runs the static constructor
    /// once per type, so the tables are filled exactly once even under concurrent first use.
    /// </summary>
    private class EnumDisplayCache<TEnum>
    {

        private static readonly Dictionary<string, DisplayAttribute> s_displays;

        private static readonly Dictionary<string, string> s_names;

        static EnumDisplayCache()
        {
            FieldInfo[] fields = TypeInfoCache<TEnum>.Entry.Fields;
            // With no fields both maps stay empty and every lookup returns null.
            if (fields == null)
            {
                s_names = new Dictionary<string, string>();
                s_displays = new Dictionary<string, DisplayAttribute>();
                return;
            }
            s_displays = new Dictionary<string, DisplayAttribute>(fields.Length);
            s_names = new Dictionary<string, string>(fields.Length);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                DisplayAttribute display = DisplayAttributeExtensions.GetDisplay(field);
                // Fields without the attribute are skipped, so their values resolve to null
                // instead of throwing.
                if (display == null)
                {
                    continue;
                }
                s_displays.Add(field.Name, display);
                // display.Name may itself be null, so GetName returns null both for a missing
                // attribute and for an unnamed one.
                s_names.Add(field.Name, display.Name);
            }
        }

        public static string GetName(TEnum value)
        {
            // For an enum, a combined flags value prints as "A, B" and an undefined value as its
            // number, e.g. "5". Neither matches a field name, so the result is null.
            string key = value.ToString();
            if (!s_names.TryGetValue(key, out string name))
            {
                return null;
            }
            return name;
        }

        public static DisplayAttribute GetDisplay(TEnum value)
        {
            string key = value.ToString();
            if (!s_displays.TryGetValue(key, out DisplayAttribute display))
            {
                return null;
            }
            return display;
        }
    }

    public static DisplayAttribute GetDisplay(this MemberInfo memberInfo)
    {
        if (memberInfo == null)
        {
            throw new ArgumentNullException("memberInfo");
        }
        return ReflectionExtensions.GetAttribute<DisplayAttribute>(memberInfo, true);
    }

    public static DisplayAttribute GetDisplay(this FieldInfo fieldInfo)
    {
        if (fieldInfo == null)
        {
            throw new ArgumentNullException("fieldInfo");
        }
        return ReflectionExtensions.GetAttribute<DisplayAttribute>(fieldInfo, true);
    }

    public static DisplayAttribute GetDisplay(this MethodInfo methodInfo)
    {
        if (methodInfo == null)
        {
            throw new ArgumentNullException("methodInfo");
        }
        return ReflectionExtensions.GetAttribute<DisplayAttribute>(methodInfo, true);
    }

    public static DisplayAttribute GetDisplay(this PropertyInfo propertyInfo)
    {
        if (propertyInfo == null)
        {
            throw new ArgumentNullException("propertyInfo");
        }
        return ReflectionExtensions.GetAttribute<DisplayAttribute>(propertyInfo, true);
    }

    /// <summary>
    /// Constrained only to struct. A non-enum struct falls through to the cache's empty-field path
    /// and returns null.
    /// </summary>
    public static DisplayAttribute GetDisplay<TEnum>(this TEnum value) where TEnum : struct
    {
        return EnumDisplayCache<TEnum>.GetDisplay(value);
    }

    public static string GetDisplayName(this MemberInfo memberInfo)
    {
        if (memberInfo == null)
        {
            throw new ArgumentNullException("methodInfo");
        }
        DisplayAttribute displayAttribute = ReflectionExtensions.GetAttribute<DisplayAttribute>(memberInfo, true);
        if (displayAttribute == null)
        {
            return null;
        }
        return displayAttribute.Name;
    }

    public static string GetDisplayName(this FieldInfo fieldInfo)
    {
        // The cast selects the MemberInfo overload; without it the call would resolve back to this
        // method.
        return GetDisplayName((MemberInfo)fieldInfo);
    }

    /// <summary>
    /// For a value typed as a concrete enum, overload resolution prefers this exact generic match
    /// over the boxing Enum overload. The Enum overload is used only when the static type is Enum.
    /// </summary>
    public static string GetDisplayName<TEnum>(this TEnum value) where TEnum : struct
    {
        return EnumDisplayCache<TEnum>.GetName(value);
    }

    /// <summary>
    /// Unlike the cached path, this returns string.Empty for a null value or an unmatched name, and
    /// returns null only when the field exists but has no attribute.
    /// </summary>
    public static string GetDisplayName(this Enum value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        string name = value.ToString();
        FieldInfo fieldInfo = value.GetType().GetField(name);
        if (fieldInfo == null)
        {
            return string.Empty;
        }
        return GetDisplayName(fieldInfo);
    }

    public static string GetDisplayName(this Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }
        TypeNameFormatAttribute attribute = ReflectionExtensions.GetAttribute<TypeNameFormatAttribute>(type, true);
        if (attribute == null)
        {
            // For generic types this includes the arity suffix, e.g. "List`1".
            return type.Name;
        }
        return attribute.GetTypeName(type);
    }
}
