using Lucene.Net.Documents;

/// <summary>
/// A file's entry in the file index (<c>gh_eval_a5t</c>): the key the index holds it under (its Id term) and its document.
/// </summary>
internal readonly struct gh_eval_lb
{
    public gh_eval_lb(string key, Document document)
    {
        eval_a = key;
        eval_b = document;
    }

    public readonly string eval_a;

    public readonly Document eval_b;
}
