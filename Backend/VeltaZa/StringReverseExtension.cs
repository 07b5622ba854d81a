/*
 * Both methods return the input's UTF-16 chars in reverse order, so surrogate pairs are split.
 * Null input throws.
 */
using System.Linq;

namespace VeltaZa;

internal class StringReverseExtension
{
    public static string ReverseWord(string str)
    {
        return new string(str.Reverse().ToArray());
    }
    public static string Reverse(string str)
    {
        return new string(str.Reverse().ToArray());
    }
}
