using System.Collections.Generic;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Lucene.Net.Util;
using VeltaZa.Backend.FileSystem.Indexing.Lucene;
using VeltaZa.eval;

/// <summary>
/// The index's metadata over the file index (<see cref="IndexWriterHost"/>): the terms of a field, deleting a source's
/// documents, optimizing (merging into one segment); <see cref="Count"/> is how many index writes are pending.
/// </summary>
internal class IndexMetadataRepository : IIndexMetadataRepository
{
    private readonly IndexWriterHost _index;

    public IndexMetadataRepository(IndexWriterHost index)
    {
        _index = index;
    }

    public int Count()
    {
        return _index.PendingCount;
    }

    public IEnumerable<IndexTerm> GetTerms(string field, int maxCount)
    {
        var result = new List<IndexTerm>();
        using var reader = _index.OpenNewReader();
        var terms = MultiFields.GetTerms(reader, field);
        if (terms == null)
        {
            return result;
        }

        var termsEnum = terms.GetEnumerator();
        while (result.Count < maxCount && termsEnum.MoveNext())
        {
            result.Add(new IndexTerm(termsEnum.Term.Utf8ToString()));
        }

        return result;
    }

    public Task DeleteBySourceAsync(string sourceId)
    {
        _index.Writer.DeleteDocuments(new Term("SourceId", sourceId));
        return _index.RunAsync(new IndexOperation("DeleteBySourceId", sourceId), new IndexWriteOptions { TriggerMerge = true, ApplyAllDeletes = true, Commit = true });
    }

    public Task OptimizeAsync(IndexOperation operation, InfoStream infoStream)
    {
        return _index.RunAsync(operation, new IndexWriteOptions { TriggerMerge = true, ApplyAllDeletes = true, ForceMerge = true, Commit = true });
    }
}
