namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Constants for expression settings
/// </summary>
internal class ExpressionsConstVal
{
    /// <summary>
    /// Markup placed around matched terms; the start and end tags must stay paired.
    /// </summary>
    public const string EscapeStart = "<em class='high-light'>";
    public const string EscapeEnd = "</em>";

    public const int ContextLexeme = 100;
}
