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
        eval_c = terms.OfType<ParsedQueryCondition>().ToArray();
    }

    public ParsedQueryTerm[] b { get; }

    public ParsedQueryCondition[] eval_c { get; }

    public ParsedQueryTerm[] eval_ch() => b;

    public IEnumerable<T> eval_h<T>() where T : ParsedQueryNode
    {
        return b.OfType<T>();
    }

    /// <summary>The expression as text: its terms with their operators.</summary>
    public string eval_f()
    {
        return string.Join(" ", b.Select(term => term.s == SearchOccurrence.Not ? "NOT " + term.r : term.s == SearchOccurrence.Must ? "+" + term.r : term.r));
    }

    /// <summary>The words of the terms that are not excluded.</summary>
    public string eval_e()
    {
        return string.Join(' ', b.Where(term => term.s != SearchOccurrence.Not).Select(term => term.r));
    }

    public string[] eval_d()
    {
        return b.SelectMany(term => term.eval_p).Distinct().ToArray();
    }

    public bool eval_b(string fieldName)
    {
        return b.Any(term => term.eval_p.Contains(fieldName));
    }
}
