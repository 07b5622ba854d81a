/*
 * Reflection helpers that classify types (primitive or special, nullable, numeric, enumerable,
 * dictionary, single-argument Func), render type names as readable .NET or TypeScript strings, and
 * convert strings or objects to a target type through TypeDescriptor converters. Several checks
 * build on each other: IsPrimitiveOrSpecialType unwraps nullables via IsNullable before calling
 * the private IsPrimitiveAndOrSpecialType, IsEnumerable can reject primitives through
 * IsPrimitiveOrSpecialType, string conversion consults IsNumeric, and IsDefaultValue relies on
 * GetDefaultValue. The only shared state is two static readonly hash sets, which are only read
 * after initialization.
 */
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Priravio.AspNetCore.Mvc.Conventions.FilterProcessors;

/// <summary>
/// 类型辅助静态类。
/// </summary>
static class TypeUtility
{
    /// <summary>
    /// Holds only float, double and decimal, so only these types (and their nullables) get the
    /// comma-to-dot rewrite in Convert; integer types are not in the set and their input is passed
    /// through unchanged.
    /// </summary>
    static readonly HashSet<Type> s_numericTypes = new()
    { typeof(float), typeof(double), typeof(decimal) };

    /// <summary>
    /// Read only by IsSpecialType; unlike the private IsPrimitiveAndOrSpecialType it excludes
    /// string, char, IntPtr and UIntPtr, so the two checks can disagree on the same type.
    /// </summary>
    static readonly HashSet<Type> s_primitiveAndOrSpecialTypes = new()
    {
        typeof(byte), typeof(short), typeof(int), typeof(long), typeof(sbyte),
        typeof(ushort), typeof(uint), typeof(ulong),
        typeof(bool),
        typeof(float), typeof(double), typeof(decimal),
        typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan),
        typeof(Guid)
    };

    /// <summary>
    /// 判断指定的类型是否属于预定义的基元或特殊类型集合。
    /// </summary>
    /// <param name="type">指定的类型对象。</param>
    /// <returns>若属于该集合则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsSpecialType(Type type) => s_primitiveAndOrSpecialTypes.Contains(type);

    /// <summary>
    /// 判断指定的值是否为<seealso cref="Func{TResult}"/>泛型委托。
    /// </summary>
    /// <param name="value">指定的值。</param>
    /// <returns>若指定的值为<seealso cref="Func{TResult}"/>泛型委托则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsFunc(object? value)
    {
        // A null value has no runtime type to inspect, so it never counts as a delegate.
        if (value == null)
            return false;

        var type = value.GetType();
        // Only the one-argument definition matches: a Func<int, string> has definition Func<,> and
        // yields false.
        if (type.GetTypeInfo().IsGenericType)
            return type.GetGenericTypeDefinition() == typeof(Func<>);
        return false;
    }

    /// <summary>
    /// 验证指定的值是否为<seealso cref="Func{TResult}"/>泛型委托类型。
    /// </summary>
    /// <typeparam name="T">委托的返回类型。</typeparam>
    /// <param name="value">指定的值。</param>
    /// <returns>若指定的值为<c>Func&lt;T&gt;</c>类型则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsFunc<T>(object? value)
    {
        if (value == null)
            return false;

        // Exact type equality, so a Func<string> value is not reported as Func<object> despite
        // delegate variance.
        return value.GetType() == typeof(Func<T>);
    }

    /// <summary>
    /// 验证指定的类型是否为基元或特殊类型。
    /// </summary>
    /// <param name="type">指定的类型。</param>
    /// <param name="includeNullable">是否包括对应的<seealso cref="Nullable{T}"/>类型。</param>
    /// <param name="includeEnum">是否包括枚举类型。</param>
    /// <returns>若为基元或特殊类型返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsPrimitiveOrSpecialType(Type type, bool includeNullable = true, bool includeEnum = false)
    {
        // The plain type is tested first, so int or string succeed without looking at nullability.
        if (IsPrimitiveAndOrSpecialType(type, includeEnum))
            return true;

        // Unwraps one Nullable level, e.g. int? tests int and returns true; the Any guard makes
        // the open Nullable<> definition, which has no type arguments, return false.
        if (includeNullable && IsNullable(type) && type.GenericTypeArguments.Any())
            return IsPrimitiveAndOrSpecialType(type.GenericTypeArguments[0], includeEnum);

        return false;
    }

    /// <summary>
    /// 判断指定的类型是否为泛型<seealso cref="Nullable{T}"/>类型。
    /// </summary>
    /// <param name="type">指定的类型对象。</param>
    /// <returns>若指定的类型对象是泛型<seealso cref="Nullable{T}"/>类型则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsNullable(Type type)
    {
        // Also true for the open Nullable<> definition itself, since its generic definition is
        // itself.
        if (type.IsGenericType)
            return type.GetGenericTypeDefinition() == typeof(Nullable<>);
        return false;
    }

    /// <summary>
    /// 将指定类型转换为实际类型。
    /// </summary>
    /// <param name="type">指定的类型对象。</param>
    /// <returns>若为<seealso cref="Nullable{T}"/>类型则返回其基础类型，否则返回该类型本身。</returns>
    public static Type StripToActual(this Type type)
    {
        // Non-generic types such as int or string come back unchanged.
        if (type.GetGenericArguments().Length == 0)
            return type;

        // Other generics like List<int> are returned as they are; only Nullable is unwrapped.
        if (type.GetGenericTypeDefinition() != typeof(Nullable<>))
            return type;

        // For int? the single generic argument int is returned.
        return type.GetGenericArguments().FirstOrDefault()!;
    }

    /// <summary>
    /// 判断指定的类型是否实现了<seealso cref="IEnumerable{T}"/>接口。
    /// </summary>
    /// <param name="type">指定的类型对象。</param>
    /// <param name="argumentType">元素的类型。</param>
    /// <param name="includePrimitive">是否允许基元或特殊类型（如字符串）。</param>
    /// <returns>若指定的类型实现了<seealso cref="IEnumerable{T}"/>接口则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsEnumerable(Type type, out Type? argumentType, bool includePrimitive = true)
    {
        // With includePrimitive false, string (which enumerates its chars) and nullable primitives
        // are rejected before any interface lookup.
        if (!includePrimitive && IsPrimitiveOrSpecialType(type, true, false))
        {
            argumentType = null;
            return false;
        }

        // When the lookup yields exactly one IEnumerable<> interface, its argument is the element
        // type, e.g. List<int> gives int; zero or several matches fall through to the non-generic
        // check.
        var types = type.FindGenericInterfaces(typeof(IEnumerable<>));
        if (types.Count == 1)
        {
            argumentType = types[0].GenericTypeArguments[0];
            return true;
        }

        // Types enumerable only through the non-generic interface, such as ArrayList, or with
        // several IEnumerable<> interfaces, report object as the element type.
        if (!typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
        {
            argumentType = null;
            return false;
        }

        argumentType = typeof(object);
        return true;
    }

    /// <summary>
    /// 判断指定的类型是否实现了<seealso cref="IDictionary{TKey, TValue}"/>接口。
    /// </summary>
    /// <param name="type">指定的类型对象。</param>
    /// <param name="keyType">键的类型。</param>
    /// <param name="valueType">值的类型。</param>
    /// <returns>若指定的类型实现了<seealso cref="IDictionary{TKey, TValue}"/>接口则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsDictionary(Type type, out Type? keyType, out Type? valueType)
    {
        // Exactly one IDictionary<,> match gives both arguments, e.g. Dictionary<string, int>
        // gives string and int.
        var types = type.FindGenericInterfaces(typeof(IDictionary<,>));
        if (types.Count == 1)
        {
            keyType = types[0].GenericTypeArguments[0];
            valueType = types[0].GenericTypeArguments[1];
            return true;
        }

        // A non-generic IDictionary such as Hashtable, or a type with several generic matches,
        // reports object for both key and value.
        if (!typeof(System.Collections.IDictionary).IsAssignableFrom(type))
        {
            keyType = null;
            valueType = null;
            return false;
        }

        keyType = typeof(object);
        valueType = typeof(object);
        return true;
    }

    /// <summary>
    /// Counts every CLR primitive (including char, IntPtr, UIntPtr) plus string and listed structs;
    /// enums are not primitive, so they pass only when includeEnum is set.
    /// </summary>
    private static bool IsPrimitiveAndOrSpecialType(Type type, bool includeEnum)
    {
        // 基元类型
        if (type.IsPrimitive)
            return true;

        // 枚举类型
        if (includeEnum && type.IsEnum)
            return true;

        // 字符串及特殊类型
        return type == typeof(string)
            || type == typeof(decimal)
            || type == typeof(DateTime)
            || type == typeof(DateTimeOffset)
            || type == typeof(TimeSpan)
            || type == typeof(Guid);
    }

    /// <summary>
    /// 返回指定类型的默认值。
    /// </summary>
    /// <typeparam name="T">指定的类型。</typeparam>
    /// <returns>指定类型的默认值。</returns>
    public static T? NewOf<T>() => default;

    /// <summary>
    /// 获取指定类型的默认值。
    /// </summary>
    /// <param name="type">指定的类型。</param>
    /// <returns>值类型返回其默认实例，引用类型返回<c>null</c>。</returns>
    public static object? GetDefaultValue(Type type)
    {
        // Activator builds the zeroed value, e.g. 0 for int or DateTime.MinValue; for a Nullable
        // type it yields null.
        if (type.IsValueType)
            return Activator.CreateInstance(type);
        return null;
    }

    /// <summary>
    /// 获取指定类型的可读名称（泛型参数以尖括号形式展开）。
    /// </summary>
    /// <param name="type">指定的类型。</param>
    /// <returns>类型的可读名称。</returns>
    public static string GetFriendlyName(Type type)
    {
        type.CheckNull(nameof(type));

        if (type.IsGenericType)
        {
            // Nullable arguments are not expanded recursively: int? becomes the inner full name
            // followed by a question mark.
            if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
                return type.GenericTypeArguments[0].FullName + "?";

            var definition = type.GetGenericTypeDefinition();
            // Cuts the definition's full name at the backtick that carries the generic arity and
            // renders each argument recursively, comma-separated inside angle brackets.
            return definition.FullName!.Left(definition.FullName!.IndexOf('`')) + "<" + type.GenericTypeArguments.Select(GetFriendlyName).Join(",") + ">";
        }

        // FullName can be null, for example for generic type parameters, so the short name is used
        // then.
        return type.FullName ?? type.Name;
    }

    /// <summary>
    /// 将指定类型转换为<c>TypeScript</c>端指定的类型字符串形式。
    /// </summary>
    /// <param name="type">指定的类型。</param>
    /// <returns>转换为<c>TypeScript</c>端指定的类型字符串形式。</returns>
    public static string ToTypeScript(Type type)
    {
        type.CheckNull(nameof(type));

        if (type.IsGenericType)
        {
            // Recursive, so int? renders as "number?".
            if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
                return $"{ToTypeScript(type.GenericTypeArguments[0])}?";

            var definition = type.GetGenericTypeDefinition();
            // The generic definition keeps its .NET name while arguments are mapped, so List<int>
            // yields the list's full name with <number>.
            return definition.FullName!.Left(definition.FullName!.IndexOf('`')) + "<" + type.GenericTypeArguments.Select(ToTypeScript).Join(",") + ">";
        }

        // Text-like and date, time and identifier types all map to the TypeScript string type.
        if (type == typeof(string)
            || type == typeof(char)
            || type == typeof(DateTime)
            || type == typeof(DateTimeOffset)
            || type == typeof(TimeSpan)
            || type == typeof(Guid))
            return "string";

        if (type == typeof(bool))
            return "boolean";

        // Every listed integral and floating type, including long, ulong and decimal, maps to
        // number regardless of range or precision.
        if (type == typeof(int)
            || type == typeof(long)
            || type == typeof(double)
            || type == typeof(float)
            || type == typeof(decimal)
            || type == typeof(byte)
            || type == typeof(sbyte)
            || type == typeof(short)
            || type == typeof(ushort)
            || type == typeof(uint)
            || type == typeof(ulong)
            || type == typeof(nint)
            || type == typeof(nuint))
            return "number";

        if (type == typeof(object))
            return "object";

        // Enums, arrays and classes fall back to the CLR name, e.g. int[] gives "System.Int32[]".
        return type.FullName ?? type.Name;
    }

    /// <summary>
    /// 转换值的类型。
    /// </summary>
    /// <typeparam name="T">值的类型。</typeparam>
    /// <param name="str">要转换的值的类型的字符串形式。</param>
    /// <returns>转换后的值。</returns>
    public static object? Convert<T>(string? str) => Convert(typeof(T), str);

    /// <summary>
    /// 转换值的类型。
    /// </summary>
    /// <param name="type">要转换的类型。</param>
    /// <param name="str">要转换的值的类型的字符串形式。</param>
    /// <returns>转换后的值；若值为空则返回<c>null</c>。</returns>
    public static object? Convert(Type type, string? str)
    {
        // Only null short-circuits; an empty string still reaches the converter.
        if (str == null)
        {
            // 如果值为空则返回空。
            return null;
        }

        var converter = TypeDescriptor.GetConverter(type);

        // IsNumeric is asked to include nullables, so decimal? and double? also take this path.
        if (IsNumeric(type, true))
        {
            // 数值型按固定区域性转换，并允许逗号作为小数分隔符。
            using (CultureScope.Create(CultureInfo.InvariantCulture, (CultureInfo?)null))
            {
                // Commas become dots before parsing, so "1,5" is parsed as 1.5.
                return converter.ConvertFromString(str.Replace(',', '.'));
            }
        }

        return converter.ConvertFromString(str);
    }

    /// <summary>
    /// 判断指定的类型是否为数值型（<c>float、double、decimal</c>）。
    /// </summary>
    /// <param name="type">指定的类型对象。</param>
    /// <param name="includeNullable">是否包括对应的<seealso cref="Nullable{T}"/>类型。</param>
    /// <returns>若指定的类型对象是数值型则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsNumeric(Type type, bool includeNullable = true)
    {
        // Exact membership, so int or long return false here.
        if (s_numericTypes.Contains(type))
            return true;

        // double? is unwrapped to double and found in the set; int? is not.
        if (includeNullable && IsNullable(type) && s_numericTypes.Contains(type.GenericTypeArguments[0]))
            return true;

        return false;
    }

    /// <summary>
    /// 转换值的类型。
    /// </summary>
    /// <typeparam name="T">目标类型。</typeparam>
    /// <param name="value">要转换的值。</param>
    /// <returns>转换后的值。</returns>
    public static object? Convert<T>(object? value) => Convert(typeof(T), value);

    /// <summary>
    /// 转换值的类型。
    /// </summary>
    /// <param name="type">目标类型。</param>
    /// <param name="value">要转换的值。</param>
    /// <returns>转换后的值。</returns>
    public static object? Convert(Type type, object? value) => TypeDescriptor.GetConverter(type).ConvertFrom(value!);

    /// <summary>
    /// 若指定的类型为<seealso cref="Nullable{T}"/>类型则返回其基础类型，否则返回该类型本身。
    /// </summary>
    /// <param name="type">指定的类型。</param>
    /// <returns>对应的基础类型。</returns>
    public static Type StripNullable(Type type)
    {
        // Unwraps one level only; non-nullable generics like List<int> are returned unchanged.
        if (IsNullable(type))
            return type.GenericTypeArguments[0];
        return type;
    }

    /// <summary>
    /// 判断指定的值是否为其类型的默认值。
    /// </summary>
    /// <param name="value">指定的值。</param>
    /// <returns>若为<c>null</c>或等于其类型的默认值则返回<c>true</c>，否则返回<c>false</c>。</returns>
    public static bool IsDefaultValue(object? value)
    {
        // Null is treated as the default for any reference or nullable type.
        if (value == null)
            return true;
        // The boxed value is compared with a fresh default of its runtime type, so 0, false and
        // Guid.Empty return true, while any non-null reference object compares against null and
        // returns false.
        return value.Equals(GetDefaultValue(value.GetType()));
    }
}
