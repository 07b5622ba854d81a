/*
 * Builds a token array from the source and sets two flags that need the source's nested check to
 * be true, every token passing eval_g, and at least one token passing eval_e or eval_b.
 */
using System.Linq;

internal class QueryTokenSummary
{
    public gh_eval_h8[] Tokens { get; set; }

    public bool HasPrimaryMatch { get; set; }

    public bool HasSecondaryMatch { get; set; }

    public QueryTokenSummary(gh_eval_lh source)
    {
        gh_eval_h8[] array = Enumerable.ToArray(gh_eval_id.eval_c(source.eval_t()));
        Tokens = array;
        string text = source.eval_w();
        bool allValid = Enumerable.All(array, (gh_eval_h8 token) => gh_eval_id.eval_g(token));
        bool enabled = source.eval_p().eval_u().eval_h();
        // The source text must be longer than two characters, so a two-character text leaves both
        // flags false whatever the tokens are.
        HasPrimaryMatch = enabled && text.Length > 2 && allValid && Enumerable.Any(array, (gh_eval_h8 token) => gh_eval_id.eval_e(token));
        HasSecondaryMatch = enabled && text.Length > 2 && allValid && Enumerable.Any(array, (gh_eval_h8 token) => gh_eval_id.eval_b(token));
    }
}
