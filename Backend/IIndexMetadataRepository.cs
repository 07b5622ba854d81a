using System.Collections.Generic;
using System.Threading.Tasks;
using Lucene.Net.Util;
using VeltaZa.Backend.FileSystem.Indexing.Lucene;

/// <summary>
/// The index's metadata (the documents of the file index): the terms of a field, deleting a source's documents,
/// optimizing the index; as a keyed repository, how many entries wait to be written.
/// </summary>
internal interface IIndexMetadataRepository : IKeyedRepository<string, IndexMetadata>
{
    IEnumerable<IndexTerm> GetTerms(string field, int maxCount);

    Task DeleteBySourceAsync(string sourceId);

    Task OptimizeAsync(IndexOperation operation, InfoStream infoStream);
}
