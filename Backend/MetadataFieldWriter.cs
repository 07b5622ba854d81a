/*
 * Copies Lucene fields into a document from each metadata entry that implements
 * IIndexDocumentPart; OfType skips every other entry.
 */
using System.Linq;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using VeltaZa.Backend;

internal static class MetadataFieldWriter
{
    public static void AddFields(FileResolveMetadata metadata, Document document)
    {
        foreach (IIndexDocumentPart entry in metadata.GetAll().OfType<IIndexDocumentPart>())
        {
            foreach (IIndexableField field in entry.Fields)
                document.Add(field);
        }
    }
}
