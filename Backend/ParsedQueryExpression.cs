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
        Terms = terms;
        Conditions = terms.OfType<ParsedQueryCondition>().ToArray();
    }

    public ParsedQueryTerm[] Terms { get; }

    public ParsedQueryCondition[] Conditions { get; }

    public ParsedQueryTerm[] GetTerms() => Terms;

    public IEnumerable<T> GetNodes<T>() where T : ParsedQueryNode
    {
        return Terms.OfType<T>();
    }

    /// <summary>The expression as text: its terms with their operators.</summary>
    public string ToQueryText()
    {
        return string.Join(" ", Terms.Select(term => term.Occurrence == SearchOccurrence.Not ? "NOT " + term.Text : term.Occurrence == SearchOccurrence.Must ? "+" + term.Text : term.Text));
    }

    /// <summary>The words of the terms that are not excluded.</summary>
    public string GetIncludedText()
    {
        return string.Join(' ', Terms.Where(term => term.Occurrence != SearchOccurrence.Not).Select(term => term.Text));
    }

    public string[] GetFieldNames()
    {
        return Terms.SelectMany(term => term.FieldNames).Distinct().ToArray();
    }

    public bool HasField(string fieldName)
    {
        return Terms.Any(term => term.FieldNames.Contains(fieldName));
    }
}
