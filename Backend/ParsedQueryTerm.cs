using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A term of a parsed query (ParsedQueryTerm): its text (r), how it joins the query (s) and the fields it is looked for in:
/// the file's name (eval_f), its folder (eval_g), its whole path (eval_h), its content or image tags (eval_i); eval_p names those fields.
/// </summary>
internal class ParsedQueryTerm : ParsedQueryNode
{
    public ParsedQueryTerm(string text, string[] fieldNames, KeywordMatchOptions searchMode, SearchOccurrence occur)
        : base(occur, searchMode)
    {
        Text = text;
        FieldNames = fieldNames;
    }

    public string Text { get; }

    public SearchOccurrence Occurrence => Occur;

    public string[] FieldNames { get; }

    public bool SearchesName => FieldNames.Contains("Name");

    public bool SearchesFolder => FieldNames.Contains("Path") && !SearchesName;

    public bool SearchesFullPath => FieldNames.Contains("Path") && SearchesName;

    public bool SearchesContent => FieldNames.Contains("Content") || FieldNames.Contains("RecognitionTags_Token");

    /// <summary>Whether the term asks more than a word: a regex or a semantic match.</summary>
    public bool IsRegexOrSemantic => MatchOptions.HasFlag(KeywordMatchOptions.Regex) || MatchOptions.HasFlag(KeywordMatchOptions.Semantic);
}
