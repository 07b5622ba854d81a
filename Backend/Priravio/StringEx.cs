using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net;

namespace Priravio
{
    /// <summary>
    /// 表示 System.String 类的字符扩展操作。
    /// </summary>
    internal static class StringEx
    {
        /// <summary>
        /// 默认的文化特性的规范。
        /// </summary>
        public static readonly CultureInfo DefaultFormat;

        static StringEx()
        {
            // The invariant culture keeps output the same on every machine. For example, 1.5 is
            // always written as "1.5", never as "1,5".
            DefaultFormat = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// 强制转换为字符串并使用默认的文化特性的规范。
        /// </summary>
        /// <param name="value">目标布尔值</param>
        /// <returns>表示目标布尔值的字符串</returns>
        public static string ToLocalString(this bool value)
        {
            return value.ToString(DefaultFormat);
        }

        /// <summary>
        /// 强制转换为字符串并使用默认的文化特性的规范。
        /// </summary>
        /// <param name="value">目标字符串</param>
        /// <returns>表示目标字符串</returns>
        public static string ToLocalString(this string value)
        {
            // Returns the same reference, so null stays null.
            return value;
        }

        /// <summary>
        /// 强制转换为字符串并使用默认的文化特性的规范。
        /// </summary>
        /// <typeparam name="T">指定 <paramref name="value"/> 的类型</typeparam>
        /// <param name="value">目标值</param>
        /// <returns>表示目标值</returns>
        public static string ToLocalString<T>(T value) where T : IFormattable
        {
            // A null format string selects the type's general format, rendered with the invariant
            // culture.
            return value.ToString(null, DefaultFormat);
        }

        /// <summary>
        /// 判断字符串的最后一个字符为特定字符。
        /// </summary>
        /// <returns><c>true</c>, if the last char is <paramref name="chr"/>, <c>false</c> otherwise.</returns>
        /// <param name="value">Value.</param>
        /// <param name="chr">Char.</param>
        public static bool CharAt(this string value, char chr)
        {
            // The name is misleading: only the last character is compared, not a character at an
            // index.
            if (value == null)
                throw new ArgumentNullException("value");
            // An empty string has no last character, so it never matches.
            if (value.Length == 0)
                return false;

            return value[value.Length - 1] == chr;
        }

        /// <summary>
        /// 指定长度，返回不超过该长度的字符组成的字符串。
        /// </summary>
        /// <returns>The chars.</returns>
        /// <param name="value">Value.</param>
        /// <param name="length">Length.</param>
        public static string Chars(this string value, int length)
        {
            if (value == null)
                return null;
            // When the string already fits, the same instance is returned without copying.
            if (value.Length <= length)
                return value;

            return new string(CharArrayEx.Take(value, length));
        }

        /// <summary>
        /// 指定长度，获取该长度的字符，不足右侧补空格。
        /// </summary>
        /// <returns>右侧补空格后的字符串。</returns>
        /// <param name="value">String.</param>
        /// <param name="totalLength">Total length.</param>
        public static string PadEnd(this string value, int totalLength)
        {
            // A null input counts as empty, so the result is totalLength spaces.
            if (value == null)
                return new string(' ', totalLength);
            // Strings longer than totalLength are rejected rather than shortened.
            if (value.Length > totalLength)
                throw new ArgumentOutOfRangeException("str");
            if (value.Length == totalLength)
                return value;

            // For example, "ab" with a totalLength of 5 adds 3 spaces, giving "ab   ".
            var length = totalLength - value.Length;
            return value + new string(' ', length);
        }

        /// <summary>
        /// 指定长度，获取该长度的字符，不足右侧补指定字符。
        /// </summary>
        /// <returns>右侧补指定字符后的字符串。</returns>
        /// <param name="value">String.</param>
        /// <param name="totalLength">Total length.</param>
        /// <param name="padChar">Char.</param>
        public static string PadEnd(this string value, int totalLength, char padChar)
        {
            if (value == null)
                return new string(padChar, totalLength);
            if (value.Length > totalLength)
                throw new ArgumentOutOfRangeException("str");
            if (value.Length == totalLength)
                return value;

            var length = totalLength - value.Length;
            return value + new string(padChar, length);
        }

        /// <summary>
        /// 指定匹配字符串并替换为特定值。
        /// </summary>
        /// <returns>A new string that is equivalent to this string except for the replaced string.</returns>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public static string Replace(this string str, string oldValue, int newValue)
        {
            // oldValue is checked before str, so when both are null the exception names oldValue.
            if (oldValue == null)
                throw new ArgumentNullException("oldValue");
            if (str == null)
                throw new ArgumentNullException("str");
            // An empty str returns "" before String.Replace runs. An empty oldValue therefore only
            // reaches String.Replace, which throws ArgumentException, when str is non-empty.
            if (str.Length == 0)
                return "";

            // Formatting newValue with DefaultFormat keeps the inserted text culture-independent.
            return str.Replace(oldValue, newValue.ToString(DefaultFormat));
        }

        /// <summary>
        /// 指定匹配字符串并替换为特定值。
        /// </summary>
        /// <returns>A new string that is equivalent to this string except for the replaced string.</returns>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public static string Replace(this string str, string oldValue, double newValue)
        {
            if (oldValue == null)
                throw new ArgumentNullException("oldValue");
            if (str == null)
                throw new ArgumentNullException("str");
            if (str.Length == 0)
                return "";

            // A double is written with the invariant culture, so the decimal separator is always
            // ".".
            return str.Replace(oldValue, newValue.ToString(DefaultFormat));
        }

        /// <summary>
        /// 指定匹配字符串并替换为特定值。
        /// </summary>
        /// <returns>A new string that is equivalent to this string except for the replaced string.</returns>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public static string Replace(this string str, string oldValue, long newValue)
        {
            if (oldValue == null)
                throw new ArgumentNullException("oldValue");
            if (str == null)
                throw new ArgumentNullException("str");
            if (str.Length == 0)
                return "";

            return str.Replace(oldValue, newValue.ToString(DefaultFormat));
        }

        /// <summary>
        /// 指定匹配字符串并替换为特定值。
        /// </summary>
        /// <returns>A new string that is equivalent to this string except for the replaced string.</returns>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public static string Replace(this string str, string oldValue, bool newValue)
        {
            if (oldValue == null)
                throw new ArgumentNullException("oldValue");
            if (str == null)
                throw new ArgumentNullException("str");
            if (str.Length == 0)
                return "";

            // A bool is rendered as "True" or "False".
            return str.Replace(oldValue, newValue.ToString(DefaultFormat));
        }

        /// <summary>
        /// 判断值是否包含指定字符。
        /// </summary>
        /// <returns><c>true</c>, if have was contained, <c>false</c> otherwise.</returns>
        /// <param name="value">Value.</param>
        /// <param name="chr">Chr.</param>
        public static bool Contains(this string value, char chr)
        {
            return value.IndexOf(chr) != -1;
        }

        /// <summary>
        /// 替换指定字符为特定字符串。
        /// </summary>
        /// <returns>替换后的字符串。</returns>
        /// <param name="value">待替换的字符。</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public static string Replace(this string value, char oldValue, string newValue)
        {
            // The char is turned into a one-character string so the string overload of Replace can
            // insert any text.
            return value.Replace(new string(oldValue, 1), newValue);
        }

        /// <summary>
        /// 获取可编码后的字符串。
        /// </summary>
        /// <returns>可编码后的字符串。</returns>
        /// <param name="str">待编码的字符串。</param>
        public static string HtmlEncode(this string str)
        {
            if (str == null) return null;
            return WebUtility.HtmlEncode(str);
        }

        /// <summary>
        /// 获取字符串的一个备份，具有 String.Trim。
        /// </summary>
        /// <returns>备份字符串，如果原始字符串为 null 则返回 null 。</returns>
        /// <param name="str">原始字符串。</param>
        public static string Trim(this string str)
        {
            if (str == null) return null;

            return str.Trim();
        }

        /// <summary>
        /// 如果字符串为 null 或空字符串则返回 null，否则返回原字符串。
        /// </summary>
        /// <returns>原字符串或 null。</returns>
        /// <param name="str">原始字符串。</param>
        public static string NullIfEmpty(this string str)
        {
            // Both null and "" become null, while whitespace-only strings are kept.
            if (string.IsNullOrEmpty(str)) return null;

            return str;
        }

        /// <summary>
        /// 将指定的 System.String 中的每个格式项替换为指定对象的 System.String 表示形式，使用默认的文化特性的规范。
        /// </summary>
        /// <returns>格式化后的字符串。</returns>
        /// <param name="format">格式。</param>
        /// <param name="value">值。</param>
        public static string Format(string format, object value)
        {
            if (format == null)
            {
                return null;
            }
            // Uses composite formatting, so "{{" and "}}" are unescaped. A format item above {0}
            // throws FormatException.
            return string.Format(DefaultFormat, format, value);
        }

        /// <summary>
        /// 将指定的 System.String 中的每个格式项替换为对应对象的 System.String 表示形式。
        /// </summary>
        /// <returns>格式化后的字符串，如果格式为 null 则返回 null。</returns>
        /// <param name="format">格式。</param>
        /// <param name="args">格式化对象。</param>
        public static string FormatArgs(this string format, params object[] args)
        {
            if (format == null)
            {
                return null;
            }
            // Unlike Format(string, object), no provider is passed, so numbers and dates follow
            // the current culture. Braces are parsed, and an index beyond args throws
            // FormatException.
            return string.Format(format, args);
        }

        /// <summary>
        /// 返回原格式。
        /// </summary>
        /// <returns>原格式。</returns>
        /// <param name="format">格式。</param>
        public static string Format(string format)
        {
            // The text is returned as it is. Escaped braces such as "{{" are not turned into "{",
            // as string.Format would do.
            return format;
        }
        /// <summary>
        /// 根据指定的格式参数来替换当前字符串中的数组，该数组中的每一项均为字符串类型。例如："{0} and {1}".Format("Jimmy", "Alex") 将返回："Jimmy and Alex"
        /// </summary>
        /// <returns>已替换格式参数的字符串。</returns>
        /// <param name="str">被格式化的字符串。</param>
        /// <param name="formatParams">一个字符串类型的数组，其中包含要在格式化的字符串中替换的参数。</param>
        public static string Format(string str, params string[] formatParams)
        {
            if (str == null) return null;
            // A null argument array leaves the text unchanged, just as an empty array does.
            if (formatParams == null) return str;

            switch (formatParams.Length)
            {
            case 0:
                return str;
            // Cases 1 and 2 give the same result as the loop.
            case 1:
                return str.Replace("{0}", formatParams[0]);
            case 2:
                return str.Replace("{0}", formatParams[0]).Replace("{1}", formatParams[1]);
            default:
                // Placeholders are replaced one at a time, in index order. A value that contains a
                // later placeholder is substituted again. For example, "{0}" with ("{1}", "x")
                // yields "x".
                for (int i = 0; i < formatParams.Length; i += 1)
                    str = str.Replace("{" + i + "}", formatParams[i]);
                return str;
            }
        }
        /// <summary>
        /// 根据指定的格式参数来替换当前字符串中的数组，该数组中的每一项均为对象类型。
        /// </summary>
        /// <returns>已替换格式参数的字符串。</returns>
        /// <param name="str">被格式化的字符串。</param>
        /// <param name="formatParams">一个对象类型的数组，其中包含要在格式化的字符串中替换的参数。</param>
        public static string Format(string str, params object[] formatParams)
        {
            if (str == null) return null;
            if (formatParams == null) return str;

            switch (formatParams.Length)
            {
            case 0:
                return str;
            case 1:
                // A null argument is passed to Replace as null, which removes every "{0}" rather
                // than leaving it. Non-null values use ToString() with the current culture, not
                // DefaultFormat.
                return str.Replace("{0}", formatParams[0] == null ? null : formatParams[0].ToString());
            case 2:
                return str.Replace("{0}", formatParams[0] == null ? null : formatParams[0].ToString()).Replace("{1}", formatParams[1] == null ? null : formatParams[1].ToString());
            default:
                for (int i = 0; i < formatParams.Length; i += 1)
                    str = str.Replace("{" + i + "}", formatParams[i] == null ? null : formatParams[i].ToString());
                return str;
            }
        }
        /// <summary>
        /// 根据对象的属性和字段格式化字符串。格式定义为：${Property}。
        /// </summary>
        /// <param name="format">字符串格式。</param>
        /// <param name="arg0">格式化的实例。</param>
        public static string FormatProperties(this string format, object arg0)
        {
            // Passing object as T means the cached members are looked up for object, not for
            // arg0's own type.
            return Format<object>(format, arg0, null);
        }
        /// <summary>
        /// 格式化字符串。
        /// </summary>
        /// <param name="format">字符串格式。</param>
        /// <param name="arg0">格式为 ${Property} 的值。</param>
        public static string Format<T>(this string format, T arg0)
        {
            return Format(format, arg0, null);
        }
        /// <summary>
        /// 格式化字符串。可以格式化对象，哈希表，结构体的值。词典 KeyValuePair Key 指向 A Key 值 Value 指向 B Value，实体 a.B.Key 指向 a.B.Key。
        /// </summary>
        /// <param name="format">字符串格式。
        /// </param>
        /// <param name="arg0">格式化的实例。
        /// 支持 KeyValuePair，Dictionary，自定义类。其中非结构的属性将根据 ${A.B.Property} 语法进行数据转换。
        /// <example>
        /// 默认支持示例。
        /// </example>
        /// </param>
        /// <param name="name">自定义变量命名空间，作为前缀加在属性名之前。</param>
        /// <typeparam name="T">格式化实例的类型。</typeparam>
        public static string Format<T>(this string format, T arg0, string name)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }
            // With a null instance, the format is returned unchanged and every placeholder stays
            // in place.
            if (arg0 == null)
            {
                return format;
            }

            PropertyInfo[] properties;
            FieldInfo[] fields;
            // When the cached entry is of the Runtime kind, members are read from the actual type
            // of arg0 rather than from T. Otherwise the cached property and field arrays are used
            // as they are.
            var members = MemberCache<T>.Entry;
            if (members.Kind == MemberCacheKind.Runtime)
            {
                Type type = arg0.GetType();
                properties = TypeHelper.GetProperties(type);
                // GetFields() without binding flags returns public fields only, both instance and
                // static.
                fields = type.GetFields();
            }
            else
            {
                properties = members.Properties;
                fields = members.Fields;
            }
            // StringBuilder.Replace changes every occurrence in place, so repeated placeholders
            // are all filled.
            StringBuilder builder = new StringBuilder(format);
            // Properties are substituted before fields, and each replacement is applied to the
            // text built so far. If a property value contains "${X}" and X is a field, that text
            // is then replaced as well.
            FormatHelper(arg0, builder, properties, name);
            FormatHelper(arg0, builder, fields, name);
            return builder.ToString();
        }

        private static void FormatHelper(object arg0, StringBuilder builder, FieldInfo[] fields, string name = null)
        {
            if (fields != null)
            {
                for (int i = 0; i < fields.Length; i += 1)
                {
                    var value = fields[i].GetValue(arg0);

                    if (name != null)
                    {
                        // The prefix is joined to the member name with no separator. A name of
                        // "user." with a field Id matches "${user.Id}". A null value removes the
                        // placeholder.
                        builder.Replace("${" + name + fields[i].Name + "}", value == null ? null : value.ToString());
                    }
                    else
                    {
                        builder.Replace("${" + fields[i].Name + "}", value == null ? null : value.ToString());
                    }
                }
            }
        }

        private static void FormatHelper(object arg0, StringBuilder builder, PropertyInfo[] properties, string name = null)
        {
            if (properties != null)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    // GetGetMethod() without arguments returns only a public getter. Write-only
                    // properties and properties with a non-public getter are skipped, so their
                    // placeholders stay in the text.
                    if (properties[i].GetGetMethod() == null)
                    {
                        continue;
                    }
                    var value = properties[i].GetValue(arg0, null);

                    if (name != null)
                    {
                        builder.Replace("${" + name + properties[i].Name + "}", value == null ? null : value.ToString());
                    }
                    else
                    {
                        builder.Replace("${" + properties[i].Name + "}", value == null ? null : value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 截断超过指定长度的字符串，并在末尾添加省略号。
        /// </summary>
        /// <param name="str">该字符串实例。</param>
        /// <param name="maxLength">最大长度。</param>
        /// <returns>截断后的字符串，如果为 null 则返回 null。</returns>
        public static string Truncate(this string str, int maxLength)
        {
            // Empty and short strings are returned unchanged.
            if (str == null)
                return null;
            if (str.Length == 0)
                return str;
            if (str.Length <= maxLength)
                return str;
            // With a maxLength of 2 or less, a longer string is returned untruncated. This also
            // keeps the Substring length from going negative.
            if (maxLength <= 2)
                return str;
            // Keeps the first maxLength - 2 characters and then appends "...". For example,
            // "abcdefghijkl" with maxLength 10 gives "abcdefgh...".
            return str.Substring(0, maxLength - 2) + "...";
        }
    }
}
