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
        eval_z = words;
        eval_u = quoted;
        eval_w = pattern;
    }

    /// <summary>The term the condition is on.</summary>
    public ParsedQueryTerm eval_s => this;

    public NamedItemList eval_z { get; }

    public bool eval_u { get; }

    public bool eval_t => eval_u || eval_c.HasFlag(KeywordMatchOptions.FullMatch);

    public Regex eval_w { get; }

    public KeywordMatchOptions eval_q => eval_c;
}
