/*
 * Extension helpers for strings: slicing by start or start and length as spans or new strings, an
 * HTML decode that passes null and empty input straight through, and TruncateByWidth, which cuts
 * text to a display width measured from its UTF-16 bytes and adds "..." when it had to cut.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;

internal static class StringSliceExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ReadOnlySpan<char> SpanFrom(this string value, int start)
    {
        return value.AsSpan().Slice(start);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ReadOnlySpan<char> SpanRange(this string value, int start, int length)
    {
        return value.AsSpan().Slice(start, length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string SubstringFrom(this string value, int start)
    {
        ReadOnlySpan<char> chars = value.AsSpan().Slice(start);
        return new string(chars);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string SubstringRange(this string value, int start, int length)
    {
        ReadOnlySpan<char> chars = value.AsSpan().Slice(start, length);
        return new string(chars);
    }

    public static string HtmlDecode(string value)
    {
        if (value == null)
        {
            return null;
        }
        if (value.Length == 0)
        {
            return "";
        }
        return System.Web.HttpUtility.HtmlDecode(value);
    }


    public static string TruncateByWidth(this string value, int maxWidth)
    {
        if (value == null)
        {
            return null;
        }
        // Encoding.Unicode is little-endian UTF-16, so each char is two bytes, with its low byte
        // at an even index and its high byte at the odd index after it.
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        int width = 0;
        int charCount = 0;
        // charCount is a byte index. Every even byte adds 1 width, and an odd byte adds 1 more
        // only if it is nonzero, so a char below U+0100 costs 1 and any other char costs 2.
        for (; charCount < bytes.GetLength(0); charCount++)
        {
            if (width >= maxWidth)
            {
                break;
            }
            if (charCount % 2 == 0)
            {
                width++;
            }
            else if (bytes[charCount] > 0)
            {
                width++;
            }
        }
        // An odd index means the loop stopped between a char's two bytes. If the high byte is
        // nonzero, that wide char is dropped: "中" with maxWidth 1 stops at byte 1 (0x4E) and backs
        // up to 0. Otherwise the narrow char is kept.
        if (charCount % 2 == 1)
        {
            if (bytes[charCount] > 0)
            {
                charCount--;
            }
            else
            {
                charCount++;
            }
        }
        // "..." is added only when bytes were left out, and a maxWidth of 0 or less gives "..."
        // for any non-empty input.
        if (charCount >= bytes.Length)
        {
            return Encoding.Unicode.GetString(bytes, 0, charCount);
        }
        return (Encoding.Unicode.GetString(bytes, 0, charCount) + "...");
    }
}
