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
        r = text;
        eval_p = fieldNames;
    }

    public string r { get; }

    public SearchOccurrence s => b;

    public string[] eval_p { get; }

    public bool eval_f => eval_p.Contains("Name");

    public bool eval_g => eval_p.Contains("Path") && !eval_f;

    public bool eval_h => eval_p.Contains("Path") && eval_f;

    public bool eval_i => eval_p.Contains("Content") || eval_p.Contains("RecognitionTags_Token");

    /// <summary>Whether the term asks more than a word: a regex or a semantic match.</summary>
    public bool eval_x => eval_c.HasFlag(KeywordMatchOptions.Regex) || eval_c.HasFlag(KeywordMatchOptions.Semantic);
}
