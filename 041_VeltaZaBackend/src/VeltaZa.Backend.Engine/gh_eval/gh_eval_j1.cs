using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// An expression of a parsed query (gh_eval_j1): its terms (b) and those of them that are search conditions (eval_c).
/// </summary>
internal class gh_eval_j1
{
    public gh_eval_j1(gh_eval_j5[] terms)
    {
        b = terms;
        eval_c = terms.OfType<gh_eval_kd>().ToArray();
    }

    public gh_eval_j5[] b { get; }

    public gh_eval_kd[] eval_c { get; }

    public gh_eval_j5[] eval_ch() => b;

    public IEnumerable<T> eval_h<T>() where T : gh_eval_ju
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
