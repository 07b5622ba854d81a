/*
 * Provides stateless reflection helpers in four groups. One group tests for, or collects, the
 * closed generic types that match an open generic definition, by checking a type, then its
 * interfaces, then recursing up its base chain. Another reads attributes from a member, either
 * falling back to or merging with its declaring type. A third reads and writes values along dotted
 * property paths, and the last gathers public constant values from a type and its public nested
 * types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Priravio;

internal static class ReflectionHelper {
    /// <summary>
    /// genericType must be an open definition such as typeof(IEnumerable&lt;&gt;), because it is
    /// compared against GetGenericTypeDefinition. For example, List&lt;int&gt; matches
    /// IEnumerable&lt;&gt; through its interfaces, and the first hit returns true without looking
    /// further.
    /// </summary>
    public static bool IsAssignableToGenericType(Type givenType, Type genericType) {
        TypeInfo typeInfo = givenType.GetTypeInfo();

        if (typeInfo.IsGenericType) {
            if ((givenType.GetGenericTypeDefinition() == genericType)) {
                return true;
            }
        }

        var interfaceTypes = typeInfo.GetInterfaces();
        int index = 0;

        while ((index < interfaceTypes.Length)) {
            var interfaceType = interfaceTypes[index];
            if (System.Reflection.IntrospectionExtensions.GetTypeInfo(interfaceType).IsGenericType) {
                if ((interfaceType.GetGenericTypeDefinition() == genericType)) {
                    return true;
                }
            }

            index++;
        }

        // Only when the type and its interfaces fail does the search recurse into the base type,
        // and it ends with false once the chain runs out.
        if (typeInfo.BaseType == null) {
            return false;
        }

        return IsAssignableToGenericType(typeInfo.BaseType, genericType);
    }

    /// <summary>
    /// Uses the same walk as IsAssignableToGenericType but keeps every matching closed type instead
    /// of stopping at the first, in the order self, interfaces, then base types.
    /// </summary>
    public static List<Type> GetImplementedGenericTypes(Type givenType, Type genericType) {
        List<Type> result = new List<Type>();
        AddImplementedGenericTypes(result, givenType, genericType);
        return result;
    }

    private static void AddImplementedGenericTypes(List<Type> result, Type givenType, Type genericType) {
        TypeInfo typeInfo = givenType.GetTypeInfo();

        if (typeInfo.IsGenericType) {
            if ((givenType.GetGenericTypeDefinition() == genericType)) {
                // AddIfNotContains keeps a type found on both a class and its base, such as a
                // shared interface, only once.
                CollectionItemExtensions.AddIfNotContains(result, givenType);
            }
        }

        var interfaceTypes = typeInfo.GetInterfaces();
        int index = 0;

        while ((index < interfaceTypes.Length)) {
            var interfaceType = interfaceTypes[index];
            if (System.Reflection.IntrospectionExtensions.GetTypeInfo(interfaceType).IsGenericType) {
                if ((interfaceType.GetGenericTypeDefinition() == genericType)) {
                    CollectionItemExtensions.AddIfNotContains(result, interfaceType);
                }
            }

            index++;
        }

        if (typeInfo.BaseType == null) {
            return;
        }

        AddImplementedGenericTypes(result, typeInfo.BaseType, genericType);
    }

    public static TAttribute GetSingleAttributeOrDefault<TAttribute>(MemberInfo memberInfo, TAttribute defaultValue = default, bool inherit = true)
        where TAttribute : Attribute {
        // IsDefined is checked first, so First cannot fail. When several instances exist,
        // whichever GetCustomAttributes yields first is returned.
        if (memberInfo.IsDefined(typeof(TAttribute), inherit)) {
            return memberInfo.GetCustomAttributes(typeof(TAttribute), inherit).Cast<TAttribute>().First();
        }

        return defaultValue;
    }

    public static TAttribute GetSingleAttributeOfMemberOrDeclaringTypeOrDefault<TAttribute>(MemberInfo memberInfo, TAttribute defaultValue = null, bool inherit = true) where TAttribute : class {
        // Member attributes are read with inheritance on. The declaring type is consulted only
        // when the member itself has none, so a member attribute always wins.
        TAttribute attribute = memberInfo.GetCustomAttributes(true).OfType<TAttribute>().FirstOrDefault();

        if ((attribute != null)) {
            return attribute;
        }

        var declaringType = memberInfo.DeclaringType;

        attribute = declaringType != null
            ? System.Reflection.IntrospectionExtensions.GetTypeInfo(declaringType).GetCustomAttributes(true).OfType<TAttribute>()
                .FirstOrDefault()
            : default(TAttribute);

        if ((attribute == null)) {
            return defaultValue;
        }

        return attribute;
    }

    public static IEnumerable<TAttribute> GetAttributesOfMemberAndDeclaringType<TAttribute>(MemberInfo memberInfo, bool inherit = true) where TAttribute : class {
        var declaringType = memberInfo.DeclaringType;
        var memberAttributes = memberInfo.GetCustomAttributes(true).OfType<TAttribute>();
        System.Collections.Generic.IEnumerable<TAttribute> typeAttributes;

        if (declaringType != null) {
            typeAttributes = System.Reflection.IntrospectionExtensions.GetTypeInfo(declaringType).GetCustomAttributes(true).OfType<TAttribute>();
        }

        else {
            typeAttributes = null;
        }

        if ((typeAttributes != null)) {
            // Distinct relies on Attribute equality, which compares field values, so an identical
            // attribute on both member and type appears once. The result is lazily evaluated.
            return memberAttributes.Concat(typeAttributes).Distinct();
        }

        return memberAttributes;
    }

    public static object GetValueByPath(object obj, Type objectType, string propertyPath) {
        var value = obj;
        var currentType = objectType;
        var fullTypeName = currentType.FullName;

        if ((fullTypeName != null)) {
            // Strips a leading type-name prefix. With FullName "Shop.Order", the path
            // "Shop.Order.Customer.Name" becomes "Customer.Name".
            if (propertyPath.StartsWith(fullTypeName)) {
                propertyPath = propertyPath.Replace(fullTypeName + ".", "");
            }
        }

        string[] properties = propertyPath.Split('.');

        int index = 0;

        while ((index < properties.Length)) {
            var propertyName = properties[index];

            var property = currentType.GetProperty(propertyName);

            // An unknown segment yields null instead of throwing.
            if ((property == null)) {
                value = null;
                break;
            }

            // Once a value turns null, the loop still resolves the remaining property types, so a
            // valid path through a null object also returns null.
            if ((value != null)) {
                value = property.GetValue(value, null);
            }

            // The declared property type is used, not the runtime type, so properties that exist
            // only on a derived runtime type are not found.
            currentType = property.PropertyType;

            index++;
        }

        return value;
    }

    /// <summary>
    /// Unlike GetValueByPath, no null checks are made: an unknown segment or a null intermediate
    /// object throws.
    /// </summary>
    internal static void SetValueByPath(object obj, Type objectType, string propertyPath, object value) {
        var currentType = objectType;
        var fullTypeName = currentType.FullName;

        if (propertyPath.StartsWith(fullTypeName)) {
            propertyPath = propertyPath.Replace(fullTypeName + ".", "");
        }

        string[] properties = propertyPath.Split('.');

        if ((properties.Length == 1)) {
            objectType.GetProperty(properties.First()).SetValue(obj, value);
            return;
        }

        int index = 0;

        // Walks every segment except the last, replacing obj with each intermediate value, so the
        // final SetValue targets the innermost object.
        while ((index < properties.Length - 1)) {
            var property = currentType.GetProperty(properties[index]);
            obj = property.GetValue(obj, null);
            currentType = property.PropertyType;
            index++;
        }

        currentType.GetProperty(properties.Last()).SetValue(obj, value);
    }

    public static string[] GetPublicConstantsRecursively(Type type) {
        List<string> publicConstants = new List<string>();

        // Depth starts at 1. Together with the limit of 8, this covers the type and up to seven
        // levels of nested types.
        AddPublicConstantsRecursively(publicConstants, type, 1);

        return publicConstants.ToArray();
    }

    internal static void AddPublicConstantsRecursively(List<string> publicConstants, Type type, int recursiveDepth) {
        if (recursiveDepth > 8) {
            return;
        }

        // IsLiteral without IsInitOnly selects const fields. FlattenHierarchy also includes public
        // constants inherited from base classes, and each value is kept as its ToString text.
        publicConstants.AddRange(type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
            .Where(field => field.IsLiteral && !field.IsInitOnly).Select(field => field.GetValue(null).ToString()));

        Type[] nestedTypes = type.GetNestedTypes(BindingFlags.Public);

        int index = 0;

        while ((index < nestedTypes.Length)) {
            var nestedType = nestedTypes[index];
            AddPublicConstantsRecursively(publicConstants, nestedType, recursiveDepth + 1);
            index++;
        }
    }
}
