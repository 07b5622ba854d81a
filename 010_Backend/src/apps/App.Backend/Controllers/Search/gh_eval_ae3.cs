using System.Collections.Generic;

/// <summary>
/// A keyword extractor (gh_eval_ae3): the words that stand for a text, most telling first.
/// </summary>
internal abstract class gh_eval_ae3
{
    public abstract IEnumerable<string> eval_gv(string text, int count, IEnumerable<string> excluded);
}
