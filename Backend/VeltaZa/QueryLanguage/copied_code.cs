/*
 * Character and string checks for paths and ASCII words, plus a line splitter. Each method stands
 * alone, with no shared state or call order, and the path checks accept both the platform's main
 * and alternate directory separators.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace VeltaZa.QueryLanguage;

internal static class PathUtilities
{

	public static bool IsRoot(string path)
	{
		// Only a lone separator counts as root: on Windows "\" or "/" is root, while "C:\" or "//"
		// is not.
		return path.Length == 1 && IsDirectorySeparator(path[0]);
	}

	public static bool ContainsPathSeparator(string path)
	{
		return path.Contains(Path.DirectorySeparatorChar) || path.Contains(Path.AltDirectorySeparatorChar);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsAsciiLetter(in char c)
	{
		if (c < 'A')
		{
			return false;
		}
		if (c > 'Z')
		{
			// Characters between 'Z' and 'a', such as '_' or '[', reach this range check and fail.
			return c >= 'a' && c <= 'z';
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsAsciiLetterOrDigit(char c)
	{
		if (c >= '0' && c <= '9')
		{
			return true;
		}
		if (c >= 'A')
		{
			if (c <= 'Z')
			{
				return true;
			}
			if (c >= 'a')
			{
				return c <= 'z';
			}
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsAsciiLetters(in string text)
	{
		// An empty string has no letters to reject, so it returns true.
		foreach (char c in text)
		{
			if (!IsAsciiLetter(in c))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsDirectorySeparator(in char c)
	{
		if (c != Path.DirectorySeparatorChar)
		{
			return c == Path.AltDirectorySeparatorChar;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsSingleCaseAsciiWord(string text)
	{
		// Both flags stay false for an empty string, so "" counts as single-case.
		bool hasUpper = false;
		bool hasLower = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// "ABC" and "abc" pass, but "Abc" fails at 'b' because hasUpper is already set, and
			// any digit fails at once.
			if (c >= 'A' && c <= 'Z')
			{
				if (hasLower)
				{
					return false;
				}
				hasUpper = true;
			}
			else if (c >= 'a' && c <= 'z')
			{
				if (hasUpper)
				{
					return false;
				}
				hasLower = true;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool ContainsAsciiLetter(in string text)
	{
		foreach (char c in text)
		{
			if (IsAsciiLetter(in c))
			{
				return true;
			}
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string[] SplitLines(this string text)
	{
		// Splitting on both characters handles "\r\n", "\n" and "\r" endings, and removing empty
		// entries also drops blank lines.
		return text.Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
	}
}
