using System.Collections.Generic;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>The file index (the writer host <c>gh_eval_pa</c>) as a whole.</summary>
internal class LuceneIndexService
{
    private const string IdField = "Id";

    private readonly gh_eval_pa _index;

    public LuceneIndexService(gh_eval_pa index)
    {
        _index = index;
    }

    /// <summary>
    /// Deletes the documents whose id another document, written later, also has; answers how many went and how many ids
    /// had more than one.
    /// </summary>
    public (int deleted, int duplicated) DeleteDuplicateDocuments()
    {
        var writer = _index.Writer;
        int deleted = 0, duplicated = 0;
        using (var reader = DirectoryReader.Open(writer, true))
        {
            var docs = new List<int>();
            foreach (var leaf in reader.Leaves)
            {
                var terms = leaf.AtomicReader.GetTerms(IdField)?.GetEnumerator();
                while (terms != null && terms.MoveNext())
                {
                    if (terms.DocFreq <= 1 && reader.Leaves.Count == 1)
                    {
                        continue;
                    }

                    docs.Clear();
                    foreach (var other in reader.Leaves)
                    {
                        var postings = other.AtomicReader.GetTermDocsEnum(new Term(IdField, terms.Term));
                        while (postings != null && postings.NextDoc() != DocIdSetIterator.NO_MORE_DOCS)
                        {
                            docs.Add(other.DocBase + postings.DocID);
                        }
                    }

                    // a duplicated id is met once per segment that holds it: handle it in the first
                    if (docs.Count <= 1 || docs[0] < leaf.DocBase)
                    {
                        continue;
                    }

                    duplicated++;
                    docs.Sort();
                    for (var i = 0; i < docs.Count - 1; i++)
                    {
                        if (writer.TryDeleteDocument(reader, docs[i]))
                        {
                            deleted++;
                        }
                    }
                }
            }
        }

        if (deleted > 0)
        {
            _index.RunAsync(new gh_eval_pd("DeleteDuplicateDocuments", deleted.ToString()), new gh_eval_pc { eval_a = true, eval_b = true, eval_e = true })
                .GetAwaiter().GetResult();
        }

        return (deleted, duplicated);
    }
}
