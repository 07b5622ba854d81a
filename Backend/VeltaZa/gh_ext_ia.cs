/*
 * Gives a quick Base64 heuristic that checks only length and character set.
 */
namespace VeltaZa;

internal static class Base64Text
{
    public static bool IsLikelyBase64(ReadOnlySpan<char> text)
    {
        // Text shorter than 15 characters is rejected even if every character is valid.
        if (text.Length < 15)
            return false;
        return HasOnlyBase64Chars(text);
    }

    public static bool HasOnlyBase64Chars(ReadOnlySpan<char> text)
    {
        if (text.Length == 0)
            return false;

        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            // '=' is accepted at any position, and the length is not checked against a multiple of
            // four.
            bool valid = (ch >= 'a' && ch <= 'z')
                || (ch >= 'A' && ch <= 'Z')
                || (ch >= '0' && ch <= '9')
                || ch == '+'
                || ch == '/'
                || ch == '=';
            if (!valid)
                return false;
        }
        return true;
    }
} 
