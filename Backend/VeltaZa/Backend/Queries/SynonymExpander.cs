using Antlr4.Runtime;

namespace VeltaZa.Backend.Queries;

internal static class SynonymExpander
{
    private const int FieldSeparatorToken = 5;

    /// <summary>
    /// A word may be expanded when it is not the name of a field (<c>name:value</c>).
    /// </summary>
    public static bool CanExpand(IList<IToken> tokens, IToken token, int index)
    {
        return TokenExtensions.FindNextOfType(tokens, in index, FieldSeparatorToken) is null;
    }

    public static IList<Synonym>? GetSynonyms(string text, QueryCompileOptions? options)
    {
        var words = options?.GetSynonyms(text);
        if (words is null || words.Length == 0)
            return null;

        return words.Where(word => !string.IsNullOrEmpty(word)).Distinct().Select(word => new Synonym(word)).ToList();
    }
}
