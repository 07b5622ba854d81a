/*
 * Converts text to Base64 through its UTF-8 bytes, and back again.
 */
using System;
using System.Text;

namespace VeltaZa.Backend.Common;

public class Base64Helper
{
    public static string Encode(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    public static string Decode(string base64)
    {
        // Input that is not valid Base64 makes FromBase64String throw a FormatException.
        byte[] bytes = Convert.FromBase64String(base64);
        return Encoding.UTF8.GetString(bytes);
    }
}
