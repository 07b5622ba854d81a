using System;

/// <summary>
/// String helpers: null-or-empty checks and taking characters from either end.
/// </summary>
internal static class StringHelper
{
    /// <summary>Takes the last <paramref name="length"/> characters of <paramref name="value"/>.</summary>
    public static string Right(string value, int length)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        if (value.Length < length)
            throw new ArgumentException("length argument can not be bigger than given string's length!");

        return value.Substring(value.Length - length, length);
    }

    /// <summary>Takes the first <paramref name="length"/> characters of <paramref name="value"/>.</summary>
    public static string Left(string value, int length)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        if (value.Length < length)
            throw new ArgumentException("length argument can not be bigger than given string's length!");

        return value.Substring(0, length);
    }

    /// <summary>Whether <paramref name="value"/> is null, empty or only white space.</summary>
    public static bool IsNullOrWhiteSpace(string value)
    {
        return string.IsNullOrWhiteSpace(value);
    }

    /// <summary>Whether <paramref name="value"/> is null or empty.</summary>
    public static bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }
}
