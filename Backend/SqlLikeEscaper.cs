using System.Text;

/// <summary>
/// Escapes the LIKE wildcards (% and _) and the escape character itself in a value, so it matches literally.
/// </summary>
internal static class SqlLikeEscaper
{
    public static string EscapeWildcards(string value, char? escapeChar)
    {
        if (string.IsNullOrEmpty(value) || escapeChar == null)
        {
            return value;
        }
        var escape = escapeChar.Value;
        var builder = new StringBuilder(value.Length + 8);
        foreach (var c in value)
        {
            if (c == '%' || c == '_' || c == escape)
            {
                builder.Append(escape);
            }
            builder.Append(c);
        }
        return builder.ToString();
    }
}
