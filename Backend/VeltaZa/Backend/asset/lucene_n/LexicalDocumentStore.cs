using Priravio.Collections.Pagination;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The documents of the local file index a query asks for, each with its file (read from the disk, as the search's
/// results are), in the order of the hits.
/// </summary>
internal class LexicalDocumentStore : ILexicalDocumentStore
{
    public Task<PaginatedResult<LexicalDocument>?> GetPageAsync(NHibernate.ISession session, LexicalDocumentQuery query)
    {
        var documents = query.Hits
            .Select(hit => new LexicalDocument(ReadFile(hit), hit.Score, query.From, null))
            .ToArray();
        return Task.FromResult<PaginatedResult<LexicalDocument>?>(
            new PaginatedResult<LexicalDocument>(new Priravio.Collections.Pagination.Pagination(0, Math.Max(1, documents.Length)), documents.Length, documents));
    }

    private static FileItem ReadFile(LocalSearchHit hit)
    {
        var info = new FileInfo(hit.Path!);
        return FileItemExtensions.FromFileSystemInfo(info, hit.Id, null);
    }
}
