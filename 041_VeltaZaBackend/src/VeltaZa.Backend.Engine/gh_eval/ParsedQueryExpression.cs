using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// An expression of a parsed query (ParsedQueryExpression): its terms (b) and those of them that are search conditions (eval_c).
/// </summary>
internal class ParsedQueryExpression
{
    public ParsedQueryExpression(ParsedQueryTerm[] terms)
    {
        b = terms;
        Conditions = terms.OfType<ParsedQueryCondition>().ToArray();
    }

    public ParsedQueryTerm[] b { get; }

    public ParsedQueryCondition[] Conditions { get; }

    public ParsedQueryTerm[] GetTerms() => b;

    public IEnumerable<T> GetNodes<T>() where T : ParsedQueryNode
    {
        return b.OfType<T>();
    }

    /// <summary>The expression as text: its terms with their operators.</summary>
    public string ToQueryText()
    {
        return string.Join(" ", b.Select(term => term.s == SearchOccurrence.Not ? "NOT " + term.r : term.s == SearchOccurrence.Must ? "+" + term.r : term.r));
    }

    /// <summary>The words of the terms that are not excluded.</summary>
    public string GetIncludedText()
    {
        return string.Join(' ', b.Where(term => term.s != SearchOccurrence.Not).Select(term => term.r));
    }

    public string[] GetFieldNames()
    {
        return b.SelectMany(term => term.FieldNames).Distinct().ToArray();
    }

    public bool HasField(string fieldName)
    {
        return b.Any(term => term.FieldNames.Contains(fieldName));
    }
}
