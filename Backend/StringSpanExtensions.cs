/*
 * String helpers that slice text into spans or new strings, build a char buffer for paths, decode
 * HTML entities, and cut text to a column width with an ellipsis.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;

internal static class StringSpanExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ReadOnlySpan<char> SliceSpan(this string value, int start)
	{
		ReadOnlySpan<char> span = value.AsSpan();
		return span.Slice(start);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ReadOnlySpan<char> SliceSpan(this string value, int start, int length)
	{
		ReadOnlySpan<char> span = value.AsSpan();
		return span.Slice(start, length);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string SliceString(this string value, int start)
	{
		ReadOnlySpan<char> span = value.AsSpan();
		return new string(span.Slice(start));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string SliceString(this string value, int start, int length)
	{
		ReadOnlySpan<char> span = value.AsSpan();
		return new string(span.Slice(start, length));
	}

	/// <summary>A path buffer: <paramref name="start"/> free places (for the parent folder and its separator) and then the value.</summary>
	public static char[] CreatePathBuffer(string value, int start)
	{
		char[] chars = new char[start + value.Length];
		value.CopyTo(0, chars, start, value.Length);
		return chars;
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
		return HttpUtility.HtmlDecode(value);
	}

	public static string Truncate(this string value, int maxWidth)
	{
		if (value == null)
		{
			return null;
		}

		// In UTF-16 little-endian each char's low byte sits at an even index and its high byte at
		// the next odd index.
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		int width = 0;
		int index = 0;

		while (index < bytes.Length && width < maxWidth)
		{
			// Each low byte adds a column and a non-zero high byte adds a second, so chars at
			// U+0100 or above cost two columns.
			if (index % 2 == 0 || bytes[index] > 0)
			{
				width++;
			}
			index++;
		}

		// An odd index means the limit was reached inside a char, so a wide char is dropped and a
		// narrow one is kept whole; for example, "abc" with width 2 stops at 3, steps to 4 and
		// gives "ab...".
		if (index % 2 == 1)
		{
			if (bytes[index] > 0)
			{
				index--;
			}
			else
			{
				index++;
			}
		}

		if (index >= bytes.Length)
		{
			return Encoding.Unicode.GetString(bytes, 0, index);
		}
		return Encoding.Unicode.GetString(bytes, 0, index) + "...";
	}
}
