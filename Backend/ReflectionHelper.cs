/*
 * Provides static reflection helpers for four jobs: matching a type against an open generic
 * definition, reading attributes with a fallback to the declaring type, reading or writing values
 * along a dotted property path, and collecting public constant values. The generic-type methods
 * check the type itself and its interfaces, then recurse up the base-type chain until BaseType is
 * null. Both path methods first strip the object type's full name from the path and then split it
 * on dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

static class ReflectionHelper
{
    /// <summary>
    /// Comparison is against GetGenericTypeDefinition, so genericType must be an open definition
    /// such as typeof(IEnumerable&lt;&gt;); for example, List&lt;int&gt; matches it through its
    /// interfaces.
    /// </summary>
    public static bool IsAssignableToGenericType(Type givenType, Type genericType)
    {
        TypeInfo givenTypeInfo = givenType.GetTypeInfo();
        if (givenTypeInfo.IsGenericType && givenType.GetGenericTypeDefinition() == genericType)
        {
            return true;
        }

        Type[] interfaceTypes = givenTypeInfo.GetInterfaces();
        for (int i = 0; i < interfaceTypes.Length; i++)
        {
            Type interfaceType = interfaceTypes[i];
            if (interfaceType.GetTypeInfo().IsGenericType && interfaceType.GetGenericTypeDefinition() == genericType)
            {
                return true;
            }
        }

        if (givenTypeInfo.BaseType == null)
        {
            return false;
        }

        // Recursion stops at a type with no base, such as object.
        return IsAssignableToGenericType(givenTypeInfo.BaseType, genericType);
    }

    /// <summary>
    /// Collects every closed form found, e.g. a class implementing IEquatable&lt;A&gt; and
    /// IEquatable&lt;B&gt; yields both entries.
    /// </summary>
    public static List<Type> GetImplementedGenericTypes(Type givenType, Type genericType)
    {
        List<Type> result;

        List<Type> types = new List<Type>();
        AddImplementedGenericTypes(types, givenType, genericType);
        result = types;

        return result;
    }

    static void AddImplementedGenericTypes(List<Type> types, Type givenType, Type genericType)
    {
        TypeInfo givenTypeInfo = givenType.GetTypeInfo();
        if (givenTypeInfo.IsGenericType && givenType.GetGenericTypeDefinition() == genericType)
        {
            CollectionItemExtensions.AddIfNotContains(types, givenType);
        }

        // GetInterfaces also reports inherited interfaces, so the same interface is met again at
        // each base level; entries go through CollectionItemExtensions.AddIfNotContains.
        Type[] interfaceTypes = givenTypeInfo.GetInterfaces();
        for (int i = 0; i < interfaceTypes.Length; i++)
        {
            Type interfaceType = interfaceTypes[i];
            if (interfaceType.GetTypeInfo().IsGenericType && interfaceType.GetGenericTypeDefinition() == genericType)
            {
                CollectionItemExtensions.AddIfNotContains(types, interfaceType);
            }
        }

        if (givenTypeInfo.BaseType == null)
        {
            return;
        }

        AddImplementedGenericTypes(types, givenTypeInfo.BaseType, genericType);
    }

    public static TAttribute GetSingleAttributeOrDefault<TAttribute>(MemberInfo memberInfo, TAttribute defaultValue = default(TAttribute), bool inherit = true) where TAttribute : Attribute
    {
        TAttribute result;

        // IsDefined is checked first so First() always has an element to return.
        if (memberInfo.IsDefined(typeof(TAttribute), inherit))
        {
            result = memberInfo.GetCustomAttributes(typeof(TAttribute), inherit).Cast<TAttribute>().First();
        }
        else
        {
            result = defaultValue;
        }

        return result;
    }

    public static TAttribute GetSingleAttributeOfMemberOrDeclaringTypeOrDefault<TAttribute>(MemberInfo memberInfo, TAttribute defaultValue = null, bool inherit = true) where TAttribute : class
    {
        TAttribute result;

        // An attribute on the member itself takes precedence; the declaring type is consulted only
        // when the member has none.
        TAttribute attribute = memberInfo.GetCustomAttributes(true).OfType<TAttribute>().FirstOrDefault();
        if (attribute == null)
        {
            Type declaringType = memberInfo.DeclaringType;
            attribute = (declaringType == null ? null : declaringType.GetTypeInfo().GetCustomAttributes(true).OfType<TAttribute>().FirstOrDefault());
        }
        if (attribute != null)
        {
            result = attribute;
        }
        else
        {
            result = defaultValue;
        }

        return result;
    }

    public static IEnumerable<TAttribute> GetAttributesOfMemberOrDeclaringType<TAttribute>(MemberInfo memberInfo, bool inherit = true) where TAttribute : class
    {
        IEnumerable<TAttribute> result;

        IEnumerable<TAttribute> memberAttributes = memberInfo.GetCustomAttributes(true).OfType<TAttribute>();
        Type declaringType = memberInfo.DeclaringType;
        IEnumerable<TAttribute> declaringTypeAttributes = (declaringType == null ? null : declaringType.GetTypeInfo().GetCustomAttributes(true).OfType<TAttribute>());
        if (declaringTypeAttributes == null)
        {
            result = memberAttributes;
        }
        else
        {
            // Member attributes come before declaring-type ones; Distinct uses Attribute's
            // value-based Equals, so instances with equal field values collapse into one. The
            // sequence is lazily evaluated.
            result = memberAttributes.Concat(declaringTypeAttributes).Distinct();
        }

        return result;
    }

    public static object GetValueByPath(object obj, Type objectType, string propertyPath)
    {
        object value = obj;
        Type currentType = objectType;
        // For example, with FullName "Shop.Order" and path "Shop.Order.Customer.Name", the path
        // becomes "Customer.Name": Customer is read first, then Name from the result.
        string objectPath = currentType.FullName;
        string absolutePropertyPath = propertyPath;
        if (objectPath != null && absolutePropertyPath.StartsWith(objectPath))
        {
            absolutePropertyPath = absolutePropertyPath.Replace(objectPath + ".", "");
        }

        string[] propertyNames = absolutePropertyPath.Split('.');
        for (int i = 0; i < propertyNames.Length; i++)
        {
            PropertyInfo property = currentType.GetProperty(propertyNames[i]);
            if (property == null)
            {
                // An unknown segment yields null rather than an exception.
                return null;
            }

            // Once an intermediate value is null, the remaining names are still resolved against
            // the declared types, so the result is null either way.
            if (value != null)
            {
                value = property.GetValue(value, null);
            }

            // Uses the declared property type, not the runtime type, so properties that exist only
            // on a subtype are not found.
            currentType = property.PropertyType;
        }

        return value;
    }

    /// <summary>
    /// Unlike GetValueByPath, an unknown segment or a null intermediate object makes this throw
    /// instead of returning.
    /// </summary>
    internal static void SetValueByPath(object obj, Type objectType, string propertyPath, object value)
    {
        Type currentType = objectType;
        string objectPath = currentType.FullName;
        string absolutePropertyPath = propertyPath;
        if (absolutePropertyPath.StartsWith(objectPath))
        {
            absolutePropertyPath = absolutePropertyPath.Replace(objectPath + ".", "");
        }

        string[] propertyNames = absolutePropertyPath.Split('.');
        PropertyInfo property;
        // A single segment is set directly on obj without walking the path.
        if (propertyNames.Length == 1)
        {
            property = objectType.GetProperty(propertyNames.First());
            property.SetValue(obj, value);
            return;
        }

        // Walks every segment except the last, replacing obj with each intermediate value, so the
        // final SetValue targets the innermost object.
        for (int i = 0; i < propertyNames.Length - 1; i++)
        {
            property = currentType.GetProperty(propertyNames[i]);
            obj = property.GetValue(obj, null);
            currentType = property.PropertyType;
        }

        property = currentType.GetProperty(propertyNames.Last());
        property.SetValue(obj, value);
    }

    public static string[] GetPublicConstantsRecursively(Type type)
    {
        List<string> publicConstants = new List<string>();
        // Depth starts at 1 and AddPublicConstants stops above 8, so the type plus up to seven
        // levels of nesting are scanned.
        AddPublicConstants(publicConstants, type, 1);
        return publicConstants.ToArray();
    }

    internal static void AddPublicConstants(List<string> constants, Type targetType, int currentDepth)
    {
        if (currentDepth > 8)
        {
            return;
        }

        // FlattenHierarchy includes constants declared on base classes.
        constants.AddRange(targetType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(delegate (FieldInfo field)
            {
                // IsLiteral selects const fields and excludes static readonly ones; each value is
                // added as its ToString form, e.g. a const int 5 becomes "5".
                return field.IsLiteral && !field.IsInitOnly;
            })
            .Select((FieldInfo field) => field.GetValue(null).ToString()));
        // Only public nested types are visited.
        Type[] nestedTypes = targetType.GetNestedTypes(BindingFlags.Public);
        for (int i = 0; i < nestedTypes.Length; i++)
        {
            AddPublicConstants(constants, nestedTypes[i], currentDepth + 1);
        }
    }
}
