/*
 * Classifies characters and strings either by character range and regex, or by encoding each
 * character with a fixed code page and checking the byte count and byte ranges it produces. The
 * IsAll methods apply a per-character test to every character through LINQ's All. The Hanzi pair
 * instead skips spaces and reports the first character that fails.
 */
using System;

internal class ChineseCharHelper
{
    [NonSerialized]
    private string pp;

    public static bool IsChineseByPattern(string str)
    {
        // The regex only runs on a non-empty string; both null and empty input throw
        // ArgumentNullException.
        string pattern = "^[一-龥]{0,}$";
        if (!string.IsNullOrEmpty(str))
            return System.Text.RegularExpressions.Regex.IsMatch(str, pattern);
        else
            throw new System.ArgumentNullException("str");
    }

    public static bool IsGb18030Char(char ch)
    {
        if (IsAscii(ch))
            return true;
        char[] chArray = new char[1] { ch };
        byte[] bytes = System.Text.Encoding.GetEncoding(54936).GetBytes(chArray);
        // Two-byte form: the lead must be 129..254 and the trail 64..126 or 128..254, so a trail
        // of 127 fails.
        if (bytes.Length == 2)
        {
            byte lead = bytes[0];
            byte trail = bytes[1];
            if (lead < 129 || lead > 254)
                return false;
            if (trail >= 64 && trail <= 126)
                return true;
            return trail >= 128 && trail <= 254;
        }
        // Four-byte form alternates two ranges, so bytes 129,48,129,48 pass; a result of any
        // length other than two or four fails.
        if (bytes.Length != 4)
            return false;
        byte first = bytes[0];
        byte second = bytes[1];
        byte third = bytes[2];
        byte fourth = bytes[3];
        if (first < 129 || first > 254)
            return false;
        if (second < 48 || second > 57)
            return false;
        if (third < 129 || third > 254)
            return false;
        if (fourth < 48)
            return false;
        return fourth <= 57;
    }

    public static bool IsGb2312Char(char ch)
    {
        if (IsAscii(ch))
            return true;
        char[] chArray = new char[1] { ch };
        byte[] bytes = System.Text.Encoding.GetEncoding(20936).GetBytes(chArray);
        // Only a two-byte result can pass, with the lead in 176..247 and the trail in 160..254.
        if (bytes.Length != 2)
            return false;
        byte lead = bytes[0];
        byte trail = bytes[1];
        if (lead < 176 || lead > 247)
            return false;
        if (trail < 160)
            return false;
        return trail <= 254;
    }

    public static bool IsAllGb2312(string str)
    {
        return AllMatch(str, new Func<char, bool>(IsGb2312Char));
    }

    public static bool IsGbkChar(char ch)
    {
        if (IsAscii(ch))
            return true;
        char[] chArray = new char[1] { ch };
        byte[] bytes = System.Text.Encoding.GetEncoding(936).GetBytes(chArray);
        if (bytes.Length != 2)
            return false;
        byte lead = bytes[0];
        byte trail = bytes[1];
        if (lead < 129 || lead > 254)
            return false;
        // Unlike the two-byte check in IsGb18030Char, a trail of 127 is accepted here.
        if (trail < 64)
            return false;
        return trail <= 254;
    }

    public static bool IsAllGbk(string str)
    {
        return AllMatch(str, new Func<char, bool>(IsGbkChar));
    }

    public static bool IsAscii(char ch)
    {
        return ch <= 127;
    }

    public static bool IsAllAscii(string str)
    {
        return AllMatch(str, new Func<char, bool>(IsAscii));
    }

    public static bool IsChineseChar(char ch)
    {
        if (ch < 19968)
            return false;
        return ch <= 40869;
    }

    public static bool IsAllChinese(string str)
    {
        return System.Linq.Enumerable.All(str, new Func<char, bool>(IsChineseChar));
    }

    /// <summary>
    /// All returns true for an empty string, so the IsAll wrappers accept empty input.
    /// </summary>
    private static bool AllMatch(string str, Func<char, bool> predicate)
    {
        return System.Linq.Enumerable.All(str, predicate);
    }

    private static bool IsAllGb2312Hanzi(string str, out char invalidChar)
    {
        // invalidChar stays a space whenever no failing character is found, including when the
        // input is null or whitespace and the method returns false.
        invalidChar = ' ';
        if (string.IsNullOrWhiteSpace(str))
            return false;
        for (int index = 0; index < str.Length; ++index)
        {
            char current = str[index];
            if (current == ' ')
                continue;
            if (!IsGb2312Hanzi(current))
            {
                invalidChar = current;
                return false;
            }
        }
        return true;
    }

    private static bool IsGb2312Hanzi(char ch)
    {
        byte[] bytes = System.Text.Encoding.GetEncoding("gb2312").GetBytes(ch.ToString());
        // A result that is not two bytes, such as a single ASCII byte, counts as valid.
        if (bytes.Length != 2)
            return true;
        if (bytes[0] < 176 || bytes[0] > 247)
            return false;
        if (bytes[1] < 161 || bytes[1] > 254)
            return false;
        // Lead 215 with a trail of 250 or more is rejected, while 215 with 249 still passes.
        if (bytes[0] == 215 && bytes[1] >= 250)
            return false;
        return true;
    }
}
