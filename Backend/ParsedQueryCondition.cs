using System.Text.RegularExpressions;
using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A term of a parsed query as a search condition (ParsedQueryCondition): its words as the index cuts them (eval_z), whether it was
/// quoted (eval_u) and is matched whole (eval_t), the pattern a wildcard term stands for (eval_w) and its search mode
/// (eval_q).
/// </summary>
internal class ParsedQueryCondition : ParsedQueryTerm
{
    public ParsedQueryCondition(string text, string[] fieldNames, KeywordMatchOptions searchMode, SearchOccurrence occur, NamedItemList words, bool quoted, Regex pattern)
        : base(text, fieldNames, searchMode, occur)
    {
        Words = words;
        IsQuoted = quoted;
        Pattern = pattern;
    }

    /// <summary>The term the condition is on.</summary>
    public ParsedQueryTerm Term => this;

    public NamedItemList Words { get; }

    public bool IsQuoted { get; }

    public bool MatchWhole => IsQuoted || MatchOptions.HasFlag(KeywordMatchOptions.FullMatch);

    public Regex Pattern { get; }

    public KeywordMatchOptions SearchMode => MatchOptions;
}
