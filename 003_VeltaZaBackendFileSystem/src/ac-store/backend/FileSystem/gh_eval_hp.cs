using Lucene.Net.Documents;
using VeltaZa;

/// <summary>
/// A file and the index document made of it (<c>gh_eval_av3</c>).
/// </summary>
internal class gh_eval_hp<T> where T : IFileObject
{
    public gh_eval_hp(T item, Document document)
    {
        Item = item;
        Document = document;
    }

    public T Item { get; }

    public Document Document { get; }
}
