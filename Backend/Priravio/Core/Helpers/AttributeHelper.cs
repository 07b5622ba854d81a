/*
 * Looks up the first attribute of type TAttribute on a member or type; the Type overload walks up
 * the base classes itself when nothing is found directly, returning null once the chain ends.
 */
using System.Reflection;

namespace Priravio.Core.Helpers;

public static class AttributeHelper
{
    public static TAttribute GetAttribute<TAttribute>(MemberInfo memberInfo, bool inherit = true)
        where TAttribute : Attribute
    {
        if (memberInfo == null) throw new ArgumentNullException(nameof(memberInfo));
        var attributes = memberInfo.GetCustomAttributes(typeof(TAttribute), inherit).ToArray();
        if (attributes.Length == 0) return default;
        return (TAttribute)attributes[0];
    }

    public static TAttribute GetAttribute<TAttribute>(Type type, bool inherit = true)
        where TAttribute : Attribute
    {
        var attribute = GetAttribute<TAttribute>((MemberInfo)type.GetTypeInfo(), inherit);
        if (attribute != null) return attribute;
        // This manual walk also reaches base-class attributes declared with Inherited = false,
        // which GetCustomAttributes skips even when inherit is true.
        if (!inherit || type.GetTypeInfo().BaseType == null) return default;
        return GetAttribute<TAttribute>(type.GetTypeInfo().BaseType, inherit);
    }
}
