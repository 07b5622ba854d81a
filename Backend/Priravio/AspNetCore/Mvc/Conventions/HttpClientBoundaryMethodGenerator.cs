/*
 * Static helpers that classify CLR types (simple, enumerable, dictionary, nullable, floating
 * point), render a type's name either as a CLR full name or as a client-side name such as "number"
 * or "boolean", and turn strings or objects into typed values through TypeDescriptor converters.
 * The class keeps no mutable state; the two readonly sets are lookup tables. The methods build on
 * each other: IsEnumerable relies on IsPrimitiveIntegralOrDateTimeTypeOrString to exclude simple
 * types, TryCreateInstance relies on IsFloatingPointType to choose culture-neutral parsing, and
 * IsDefaultValue relies on GetDefaultValue.
 */
using System.ComponentModel;

using System.Globalization;



namespace Priravio.AspNetCore.Mvc.Conventions;



internal static class HttpClientBoundaryMethodGenerator

{

    /// <summary>
    /// Read by IsFloatingPointType, which decides whether TryCreateInstance normalises the decimal
    /// separator before parsing.
    /// </summary>
    private static readonly HashSet<Type> FloatingPointTypes = new()

    {

        typeof(float),

        typeof(double),

        typeof(decimal)

    };



    /// <summary>
    /// Holds the integer types plus bool, the floating point types, DateTime, DateTimeOffset,
    /// TimeSpan and Guid. Only IsPrimitiveIntegralType reads it.
    /// </summary>
    private static readonly HashSet<Type> PrimitiveIntegralTypes = new()

    {

        typeof(byte),

        typeof(short),

        typeof(int),

        typeof(long),

        typeof(sbyte),

        typeof(ushort),

        typeof(uint),

        typeof(ulong),

        typeof(bool),

        typeof(float),

        typeof(double),

        typeof(decimal),

        typeof(DateTime),

        typeof(DateTimeOffset),

        typeof(TimeSpan),

        typeof(Guid)

    };



    public static bool IsPrimitiveIntegralType(Type type)

    {

        // This is an exact match with no nullable unwrapping, so int? and char both give false.
        return PrimitiveIntegralTypes.Contains(type);

    }



    public static bool IsFunc(object? obj)
    {
        // Matches only the one-argument generic definition, so an instance of Func<int> gives
        // true, while Func<int,string> (definition Func<,>) and any Action give false.
        return obj != null && obj.GetType().IsGenericType && obj.GetType().GetGenericTypeDefinition() == typeof(Func<>);
    }



    public static bool IsFunc<T>(object? obj)

    {

        // Compares exact runtime types, so a Func<string> instance gives false for IsFunc<object>
        // even though delegate variance would allow the assignment.
        return obj != null && obj.GetType() == typeof(Func<T>);

    }



    public static bool IsEnumerable(Type type, out Type elementType, bool includeSimpleTypes = true)

    {

        // With includeSimpleTypes false, string, which is enumerable over char, and nullable
        // simple types are reported as non-enumerable.
        if (!includeSimpleTypes && IsPrimitiveIntegralOrDateTimeTypeOrString(type, true, false))

        {

            elementType = null;

            return false;

        }



        // The element type comes from here only when exactly one closed IEnumerable<> is found.
        // Zero or several matches fall through to the non-generic check, where any IEnumerable
        // reports object as its element type.
        List<Type> enumerableTypes = type.FindInterfaceTypes(typeof(IEnumerable<>));

        if (enumerableTypes.Count == 1)

        {

            elementType = enumerableTypes[0].GenericTypeArguments[0];

            return true;

        }

        else if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))

        {

            elementType = typeof(object);

            return true;

        }

        else

        {

            elementType = null;

            return false;

        }



    }



    public static bool IsDictionary(Type type, out Type keyType, out Type valueType)

    {

        // Uses the same rule as IsEnumerable. One IDictionary<,> gives its key and value types,
        // and a non-generic IDictionary such as Hashtable gives object for both.
        List<Type> enumerableTypes = type.FindInterfaceTypes(typeof(IDictionary<,>));



        if (enumerableTypes.Count == 1)

        {

            keyType = enumerableTypes[0].GenericTypeArguments[0];

            valueType = enumerableTypes[0].GenericTypeArguments[1];

            return true;

        }

        else if (typeof(System.Collections.IDictionary).IsAssignableFrom(type))

        {

            keyType = typeof(object);

            valueType = typeof(object);

            return true;

        }

        else

        {

            keyType = null;

            valueType = null;

            return false;

        }

    }



    public static bool IsNullable(Type type)

    {

        if (!type.IsGenericType)

        {

            return false;

        }



        Type typeDefinition = type.GetGenericTypeDefinition();



        // Matches Nullable<> only. Nullable reference annotations leave no trace in the Type, so
        // string? is never detected here.
        return typeDefinition == typeof(Nullable<>);

    }



    public static Type GetNonNullableTypeIfNullable(this Type type)

    {

        if (type.GetGenericArguments().Length == 0)

        {

            return type;

        }



        Type typeDefinition = type.GetGenericTypeDefinition();



        if (typeDefinition != typeof(Nullable<>))

        {

            return type;

        }



        // For int? this returns int. For the open Nullable<> it returns its generic parameter T.
        return type.GetGenericArguments().FirstOrDefault();

    }



    /// <summary>
    /// Produces a C#-like CLR name. Dictionary&lt;string,int?&gt; becomes
    /// "System.Collections.Generic.Dictionary&lt;System.String,System.Int32?&gt;".
    /// </summary>
    public static string GetTypeName(Type type)

    {

        string typeName;



        if (type == null)

        {

            throw new ArgumentNullException(nameof(type));

        }



        if (type.IsGenericType)

        {

            Type genericTypeDefinition = type.GetGenericTypeDefinition();



            if (genericTypeDefinition == typeof(Nullable<>))

            {

                // A nullable argument is rendered from its FullName without recursion, so a
                // generic struct inside Nullable<> keeps its backtick form.
                typeName = type.GenericTypeArguments[0].FullName + "?";

            }

            else

            {

                // Cutting at the backtick removes the arity suffix ("`2") before the recursively
                // named arguments are appended.
                typeName = genericTypeDefinition.FullName[..genericTypeDefinition.FullName.IndexOf('`')] + "<" + string.Join(",", type.GenericTypeArguments.Select(GetTypeName)) + ">";

            }

        }

        else

        {

            // FullName is null for generic parameters, so the short name is used for those.
            typeName = type.FullName ?? type.Name;

        }



        return typeName;

    }



    /// <summary>
    /// Like GetTypeName, but known primitives, date/time types, Guid and object map to "string",
    /// "number", "boolean" or "object". Nullability is kept as a trailing "?", so List&lt;int?&gt;
    /// becomes "System.Collections.Generic.List&lt;number?&gt;". Enums, arrays and other types keep
    /// their CLR full name.
    /// </summary>
    public static string GetTypeBuildName(Type type)

    {

        string typeName;



        if (type == null)

        {

            throw new ArgumentNullException(nameof(type));

        }



        if (type.IsGenericType)

        {

            Type typeDefinition = type.GetGenericTypeDefinition();



            if (typeDefinition == typeof(Nullable<>))

            {

                typeName = GetTypeBuildName(type.GenericTypeArguments[0]) + "?";

            }

            else

            {

                typeName = (typeDefinition.FullName[..typeDefinition.FullName.IndexOf('`')] + "<" + string.Join(",", type.GenericTypeArguments.Select(GetTypeBuildName)) + ">");

            }

        }

        else if (type == typeof(string))

        {

            typeName = "string";

        }

        else if (type == typeof(int))

        {

            typeName = "number";

        }

        else if (type == typeof(long))

        {

            typeName = "number";

        }

        else if (type == typeof(bool))

        {

            typeName = "boolean";

        }

        else if (type == typeof(char))

        {

            typeName = "string";

        }

        else if (type == typeof(double))

        {

            typeName = "number";

        }

        else if (type == typeof(float))

        {

            typeName = "number";

        }

        else if (type == typeof(decimal))

        {

            typeName = "number";

        }

        else if (type == typeof(DateTime))

        {

            typeName = "string";

        }

        else if (type == typeof(DateTimeOffset))

        {

            typeName = "string";

        }

        else if (type == typeof(TimeSpan))

        {

            typeName = "string";

        }

        else if (type == typeof(Guid))

        {

            typeName = "string";

        }

        else if (type == typeof(byte))

        {

            typeName = "number";

        }

        else if (type == typeof(sbyte))

        {

            typeName = "number";

        }

        else if (type == typeof(short))

        {

            typeName = "number";

        }

        else if (type == typeof(ushort))

        {

            typeName = "number";

        }

        else if (type == typeof(uint))

        {

            typeName = "number";

        }

        else if (type == typeof(ulong))

        {

            typeName = "number";

        }

        else if (type == typeof(nint))

        {

            typeName = "number";

        }

        else if (type == typeof(nuint))

        {

            typeName = "number";

        }

        else if (type == typeof(object))

        {

            typeName = "object";

        }

        else

        {

            typeName = type.FullName ?? type.Name;

        }



        return typeName;

    }



    public static object TryCreateInstance<T>(string value)

    {

        return TryCreateInstance(typeof(T), value);

    }



    public static object TryCreateInstance(Type type, string value)

    {

        TypeConverter converter = null;

        bool simple = false;

        object result = null;



        if (value == null)

        {

            // A null input gives null for every target type, including value types.
            return result;

        }



        converter = TypeDescriptor.GetConverter(type);



        // Passing true means int? and double? also take the floating point branch, because the
        // converter for Nullable<T> delegates to the converter for T.
        simple = IsFloatingPointType(type, true);



        if (simple)

        {

            using IDisposable usingScope = CultureInfo.InvariantCulture.UsingScope();



            // Commas become dots, and parsing runs inside the invariant-culture scope, so "3,5"
            // and "3.5" both yield 3.5 for a double.
            result = converter.ConvertFromString(value.Replace(',', '.'));

        }

        else

        {

            // All other types are parsed by their converter without any separator rewriting.
            result = converter.ConvertFromString(value);

        }



        return result;

    }



    public static object CreateInstanceFrom<T>(object value)

    {

        return CreateInstanceFrom(typeof(T), value);

    }



    public static object CreateInstanceFrom(Type type, object value)

    {

        TypeConverter converter = null;
        object result = null;



        converter = TypeDescriptor.GetConverter(type);



        // Unlike TryCreateInstance, this has no null shortcut, and the conversion is left entirely
        // to the converter, for example the string "42" to the int 42.
        result = converter.ConvertFrom(value);



        return result;

    }



    /// <summary>
    /// Returns true for CLR primitives (including char and bool), string, decimal, DateTime,
    /// DateTimeOffset, TimeSpan, Guid and, if includeEnum is set, enums. With checkNullable set,
    /// Nullable forms of these also count, so int? gives true only when checkNullable is set.
    /// </summary>
    public static bool IsPrimitiveIntegralOrDateTimeTypeOrString(Type type, bool checkNullable = true, bool includeEnum = false)

    {

        if (IsSimpleType(type, includeEnum))

        {

            return true;

        }



        // The Any() check guards the open Nullable<> definition, whose GenericTypeArguments array
        // is empty.
        if (checkNullable && IsNullable(type) && type.GenericTypeArguments.Any())

        {

            return IsSimpleType(type.GenericTypeArguments[0], includeEnum);

        }



        return false;

    }



    private static bool IsSimpleType(Type type, bool includeEnum)

    {

        if (type.IsPrimitive)

        {

            return true;

        }



        if (includeEnum && type.IsEnum)

        {

            return true;

        }



        // These types are not CLR primitives but are still treated as scalar values.
        return type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);

    }



    public static bool IsFloatingPointType(Type type, bool checkNullable = true)

    {

        if (FloatingPointTypes.Contains(type))

        {

            return true;

        }



        if (checkNullable && IsNullable(type) && FloatingPointTypes.Contains(type.GenericTypeArguments[0]))

        {

            return true;

        }



        return false;

    }



    public static Type UnwrapNullableType(Type type)

    {

        if (IsNullable(type))

        {

            // Unlike GetNonNullableTypeIfNullable, this is not an extension method and tests
            // through IsNullable.
            return type.GenericTypeArguments[0];

        }

        return type;

    }



    public static T GetDefaultValue<T>()

    {

        return default;

    }



    public static object GetDefaultValue(Type type)

    {

        if (type.IsValueType)

        {

            // Value types get a zero-initialised boxed instance, for example 0 for int. For int?
            // the call itself returns null.
            return Activator.CreateInstance(type);

        }

        return null;

    }



    public static bool IsDefaultValue(object? obj)

    {

        if (obj == null)

        {

            return true;

        }

        // Boxing never yields a Nullable<T> runtime type, so the comparison is against the
        // underlying type's default. For example, 0 and Guid.Empty give true. An empty string
        // gives false because a reference type's default is null.
        return obj.Equals(GetDefaultValue(obj.GetType()));

    }

}
