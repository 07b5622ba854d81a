using System.Linq;
using Lucene.Net.Documents;
using Lucene.Net.Index;

internal static class MetadataFieldWriter
{
    public static void AddFields(gh_eval_hv metadata, Document document)
    {
        foreach (gh_eval_ht entry in metadata.GetAll().OfType<gh_eval_ht>())
        {
            foreach (IIndexableField field in entry.Fields)
                document.Add(field);
        }
    }
}
