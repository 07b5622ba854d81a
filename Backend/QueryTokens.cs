/// <summary>
/// Helpers over query-language tokens: quoted phrases.
/// </summary>
internal static class QueryTokens
{
    public static bool IsQuoted(QueryToken token)
    {
        return token.Text.Length >= 2 && token.Text[0] == '"' && token.Text[^1] == '"';
    }

    public static string Unquote(QueryToken token)
    {
        return IsQuoted(token) ? token.Text.Substring(1, token.Text.Length - 2) : token.Text;
    }
}
