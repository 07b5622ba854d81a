/*
 * Tests characters for Chinese script, counting only letters in the U+4E00 to U+9FFF range. The
 * string overload forwards to the span overload, which counts a match whenever IndexOfChinese
 * returns anything other than -1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace VeltaZa.Backend.Utils
{
    internal partial class ChineseCharHelper
    {
        public const char TokenSeparator = '_';
        public const char TermSeparator = '_';
        private const string ChinesePattern = "[\\u4E00-\\u9FFF]+";
        private static readonly Regex ChineseRegex = new Regex(ChinesePattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool ContainsChinese(string text)
        {
            return ContainsChinese(text.AsSpan());
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool ContainsChinese(ReadOnlySpan<char> text)
        {
            // -1 is the not-found result; any other index, including 0, means at least one Chinese
            // character is present.
            return !(IndexOfChinese(text) == -1);
        }

        /// Whether the character is a letter in the CJK Unified Ideographs block.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsChinese(in char value)
        {
            if (!char.IsLetter(value))
            {
                return false;
            }
            if (value < '\u4E00')
            {
                return false;
            }
            return value <= '\u9FFF';
        }
    }
}
