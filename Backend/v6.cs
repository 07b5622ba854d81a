/*
 * Turns strings into typed values. The generic single-value overload goes through
 * TryConvert(Type), which rejects null, accepts an empty string only for the string type, and
 * unwraps Nullable<T> before handing off to ConvertCore. ConvertCore tries enums, then the
 * TypeCode switch, then Guid, then a public TryParse(string, out T) found by reflection. The array
 * overload splits the source on commas, parses each piece, and fails the whole array if any piece
 * fails. Number and date parsing uses framework TryParse overloads without a format provider, so
 * the current culture applies.
 */
using System;
using System.Reflection;
using System.Globalization;
using Priravio.Utility;

internal static class DefaultConverter
{
    /// <summary>
    /// Holds only the comma, set in the static constructor. Only the array overload reads it, and
    /// only when empty entries are removed.
    /// </summary>
    private static char[] Separators;

    /// <summary>
    /// Has the same shape as the framework TryParse methods, so method groups such as int.TryParse
    /// bind to it directly in the array switch.
    /// </summary>
    private delegate bool Parser<TValue>(string text, out TValue value);

    /// <summary>判断是否支持转换到指定类型。</summary>
    /// <param name="type">此参数声明将被判定的数据类型。</param>
    /// <remarks>
    /// 值域是 Bool。说明是:是否支持转换到指定类型。表示判定是否支持转换到指定类型。
    /// </remarks>
    public static bool CanConvert(System.Type type)
    {
        // Checks run from the cheapest to the most specific. Any type whose type code is not
        // Object, such as string, decimal or DateTime, is accepted by the third check. Guid is the
        // only Object-coded type accepted.
        if (type.IsPrimitive)
        {
            return true;
        }
        if (type.IsEnum)
        {
            return true;
        }
        if (System.Type.GetTypeCode(type) != TypeCode.Object)
        {
            return true;
        }
        return TypeInfoCache<System.Guid>.TargetType == type;
    }

    /// <summary>使用指定类型编码的默认转换方法来转换指定参数值。</summary>
    /// <param name="typeCode">此参数声明参与运算的数据类型。</param>
    /// <param name="value">源被转换数据。</param>
    /// <param name="result">根据此参数返回转换后的值。</param>
    public static bool TryConvert(System.TypeCode typeCode, string value, out object result)
    {
        // The return value is result != null, so every case that leaves result null reports
        // failure. Empty fails, and so does any parse that does not succeed.
        result = null;
        switch (typeCode)
        {
            case TypeCode.Empty:
                break;
            case TypeCode.Object:
                // Object passes the text through unchanged. It succeeds whenever value is not
                // null.
                result = value;
                break;
            case TypeCode.Boolean:
            {
                bool flag;
                // Goes through TryParseBoolean rather than bool.TryParse, so "on", "off" and
                // integers are accepted here as well.
                if (TryParseBoolean(value, out flag))
                {
                    result = flag;
                }
                break;
            }
            case TypeCode.Char:
            {
                char character;
                if (char.TryParse(value, out character))
                {
                    result = character;
                }
                break;
            }
            case TypeCode.SByte:
            {
                sbyte number;
                if (sbyte.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Byte:
            {
                byte number;
                if (byte.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Int16:
            {
                short number;
                if (short.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.UInt16:
            {
                ushort number;
                if (ushort.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Int32:
            {
                int number;
                if (int.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.UInt32:
            {
                uint number;
                if (uint.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Int64:
            {
                long number;
                if (long.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.UInt64:
            {
                ulong number;
                if (ulong.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Single:
            {
                float number;
                if (float.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Double:
            {
                double number;
                if (double.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.Decimal:
            {
                decimal number;
                if (decimal.TryParse(value, out number))
                {
                    result = number;
                }
                break;
            }
            case TypeCode.DateTime:
            {
                DateTime date;
                if (DateTime.TryParse(value, out date))
                {
                    result = date;
                }
                break;
            }
            case TypeCode.String:
                result = value.ToString();
                break;
            // Codes outside the listed cases, such as DBNull, throw instead of returning false.
            default:
                throw new Priravio.Utility.ConvertException("System.TypeCode方式只能转换基元类型，如需转换其它类型，请考虑方法的其它重载。");
        }
        return result != null;
    }

    /// <summary>使用指定类型的默认转换方法来转换指定参数值。</summary>
    /// <param name="type">此参数声明参与运算的数据类型。</param>
    /// <param name="value">源被转换数据。</param>
    /// <param name="result">根据此参数返回转换后的值。</param>
    public static bool TryConvert(System.Type type, string value, out object result)
    {
        if (value == null)
        {
            result = null;
            return false;
        }
        // An empty string converts only to the registry's string type. For example, "" with int or
        // int? returns false rather than a null success.
        if (value.Length == 0)
        {
            if (type == TypeMetadataRegistry.StringType)
            {
                result = value;
                return true;
            }
            result = null;
            return false;
        }
        // Nullable<T> is parsed as its underlying T. For example, int? with "5" yields a boxed int
        // 5, which unboxes to int? in the generic overload.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            return ConvertCore(type.GenericTypeArguments[0], value, out result);
        }
        return ConvertCore(type, value, out result);
    }

    /// <summary>使用指定类型的默认转换方法来转换指定参数值。</summary>
    /// <param name="type">此参数声明参与运算的数据类型。</param>
    /// <param name="value">源被转换数据。</param>
    /// <param name="result">根据此参数返回转换后的值。</param>
    private static bool ConvertCore(System.Type type, string value, out object result)
    {
        result = null;
        if (type.IsEnum)
        {
            try
            {
                // The ignoreCase argument makes "red" match a member named Red. Any exception from
                // parsing becomes a false return.
                result = System.Enum.Parse(type, value, true);
                return true;
            }
            catch (System.Exception)
            {
                result = null;
                return false;
            }
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(type);
        // This range runs from Boolean to DateTime, so it covers char, all integer types, float,
        // double, decimal and DateTime. It leaves out Empty, Object, DBNull and String.
        if (typeCode >= TypeCode.Boolean && typeCode <= TypeCode.DateTime)
        {
            return TryConvert(typeCode, value, out result);
        }
        if (typeCode == TypeCode.String)
        {
            result = value;
            return true;
        }
        if (TypeInfoCache<System.Guid>.TargetType == type)
        {
            System.Guid guid;
            if (!System.Guid.TryParse(value, out guid))
            {
                return false;
            }
            result = guid;
            return true;
        }
        // This is the fallback for other types. It looks for a TryParse taking a string and a
        // by-ref parameter of the target type. When none is found, the method throws instead of
        // returning false.
        MethodInfo tryParse = type.GetMethod("TryParse", new System.Type[] { TypeInfoCache<string>.TargetType, type.MakeByRefType() });
        if (tryParse == null)
        {
            throw new Priravio.Utility.ConvertException(string.Format(CultureInfo.InvariantCulture, "不支持到类型\"{0}\"的转换，只能转换基元类型。", type.FullName));
        }
        object[] arguments = new object[] { value, null };
        // The method is invoked with a null target. After Invoke, reflection writes the out
        // parameter back into arguments[1], which is why result is read from there.
        object returned = tryParse.Invoke(null, arguments);
        result = arguments[1];
        // A non-bool return value is treated as success, with whatever was written to the out
        // argument.
        if (returned is bool)
        {
            return (bool)returned;
        }
        return true;
    }

    /// <param name="value">此参数声明参与转换的源数据。</param>
    /// <param name="result">根据此参数返回单个源数据转换为目标类型的值。</param>
    public static bool TryConvert<T>(string value, out T result)
    {
        object converted;
        if (TryConvert(TypeInfoCache<T>.TargetType, value, out converted))
        {
            // The boxed value from the Type overload is cast to T. On failure, result is
            // default(T).
            result = (T)converted;
            return true;
        }
        result = default(T);
        return false;
    }

    /// <param name="source">此参数声明参与转换的源数据构成的串。</param>
    /// <param name="result">根据此参数返回构成数组的每个源数据转换为目标类型的值。</param>
    /// <param name="removeEmpty">此参数声明是否去除分离后的空数据。</param>
    public static bool TryConvert<T>(string source, out T[] result, bool removeEmpty = true)
    {
        result = null;
        if (source == null)
        {
            return false;
        }
        System.Type elementType = TypeInfoCache<T>.TargetType;
        // If T is itself an array type, its element type selects the type code below.
        if (elementType.IsArray)
        {
            elementType = elementType.GetElementType();
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(elementType);
        // With removeEmpty, "1,,2" splits into ["1","2"]. Without it, the result is ["1","","2"],
        // and int parsing then fails on the empty piece.
        string[] parts = removeEmpty
            ? source.Split(Separators, StringSplitOptions.RemoveEmptyEntries)
            : source.Split(',', StringSplitOptions.None);
        int count = parts == null ? 0 : parts.Length;
        // An empty source with removeEmpty produces no parts and returns false. Without
        // removeEmpty it produces one empty part.
        if (count == 0)
        {
            return false;
        }
        switch (typeCode)
        {
            case TypeCode.DBNull:
                return false;
            case TypeCode.Boolean:
                // Booleans go through the Type-based path, so "on", "off" and numbers are
                // accepted. Empty pieces fail because of the empty-string rule there.
                return TryParseAll<bool, T>(parts, TryConvert<bool>, out result);
            case TypeCode.Char:
                return TryParseAll<char, T>(parts, char.TryParse, out result);
            case TypeCode.SByte:
                return TryParseAll<sbyte, T>(parts, sbyte.TryParse, out result);
            case TypeCode.Byte:
                return TryParseAll<byte, T>(parts, byte.TryParse, out result);
            case TypeCode.Int16:
                return TryParseAll<short, T>(parts, short.TryParse, out result);
            case TypeCode.UInt16:
                return TryParseAll<ushort, T>(parts, ushort.TryParse, out result);
            case TypeCode.Int32:
                return TryParseAll<int, T>(parts, int.TryParse, out result);
            case TypeCode.UInt32:
                return TryParseAll<uint, T>(parts, uint.TryParse, out result);
            case TypeCode.Int64:
                return TryParseAll<long, T>(parts, long.TryParse, out result);
            case TypeCode.UInt64:
                return TryParseAll<ulong, T>(parts, ulong.TryParse, out result);
            case TypeCode.Single:
                return TryParseAll<float, T>(parts, float.TryParse, out result);
            case TypeCode.Double:
                return TryParseAll<double, T>(parts, double.TryParse, out result);
            case TypeCode.Decimal:
                return TryParseAll<decimal, T>(parts, decimal.TryParse, out result);
            case TypeCode.DateTime:
                return TryParseAll<DateTime, T>(parts, DateTime.TryParse, out result);
            case TypeCode.String:
                // The parts array is cloned before it is returned as T[].
                result = (T[])(object)(string[])parts.Clone();
                return true;
        }
        if (elementType.IsEnum)
        {
            T[] values = new T[count];
            for (int index = 0; index < count; index++)
            {
                try
                {
                    values[index] = (T)System.Enum.Parse(elementType, parts[index], true);
                }
                catch (System.Exception)
                {
                    // Any piece that fails makes the whole call fail, and result stays null.
                    return false;
                }
            }
            result = values;
            return true;
        }
        // Types that reach this point and are not Guid throw ConvertException rather than
        // returning false.
        if (!(TypeInfoCache<System.Guid>.TargetType == elementType))
        {
            throw new Priravio.Utility.ConvertException(string.Format(CultureInfo.InvariantCulture, "不支持到类型\"{0}\"的转换，只能转换基元类型。", elementType.FullName));
        }
        System.Guid[] guids = new System.Guid[count];
        for (int index = 0; index < count; index++)
        {
            try
            {
                // The Guid constructor throws on malformed text. That exception is turned into a
                // false return for the whole array.
                guids[index] = new System.Guid(parts[index]);
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        result = (T[])(object)guids;
        return true;
    }

    /// <summary>
    /// Parsing is all-or-nothing: the first failing piece returns false and result stays null. The
    /// final cast through object needs TValue[] to be the runtime array type that T[] expects.
    /// </summary>
    private static bool TryParseAll<TValue, TElement>(string[] parts, Parser<TValue> parser, out TElement[] result)
    {
        result = null;
        TValue[] values = new TValue[parts.Length];
        for (int index = 0; index < parts.Length; index++)
        {
            TValue value;
            if (!parser(parts[index], out value))
            {
                return false;
            }
            values[index] = value;
        }
        result = (TElement[])(object)values;
        return true;
    }

    private static bool TryParseBoolean(string value, out bool result)
    {
        // bool.TryParse handles "true" and "false" in any letter case. The later checks add
        // integers and "on"/"off".
        if (bool.TryParse(value, out result))
        {
            return true;
        }
        int number;
        if (int.TryParse(value, out number))
        {
            // Only positive integers count as true. For example, "2" gives true, while "0" or "-3"
            // gives false.
            result = number > 0;
            return true;
        }
        // Case is normalized with the invariant culture, so "On", "ON" and "on" all match the same
        // way.
        string upper = value.ToUpperInvariant();
        if ("ON".Equals(upper) || "TRUE".Equals(upper))
        {
            result = true;
            return true;
        }
        if ("OFF".Equals(upper) || "FALSE".Equals(upper))
        {
            result = false;
            return true;
        }
        result = false;
        return false;
    }

    /// <summary>判定指定对象是否是可以进行默认转换的一套类型编码。</summary>
    /// <param name="typeCode">此参数声明将被判定具备默认转换可能性的类型编码。</param>
    private static bool IsConvertibleTypeCode(System.TypeCode typeCode)
    {
        // Every code except Object and Empty counts as convertible, including DBNull and String.
        return typeCode != TypeCode.Object && typeCode != TypeCode.Empty;
    }

    static DefaultConverter()
    {
        // The separator set is only the comma, the same character the non-removing split uses
        // directly.
        Separators = new char[] { ',' };
    }
}
