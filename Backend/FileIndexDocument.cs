using Lucene.Net.Documents;
using VeltaZa;

/// <summary>
/// A file and the index document made of it (<c>FileIndexDocumentFactory</c>).
/// </summary>
internal class FileIndexDocument<T> where T : IFileObject
{
    public FileIndexDocument(T item, Document document)
    {
        Item = item;
        Document = document;
    }

    public T Item { get; }

    public Document Document { get; }
}
