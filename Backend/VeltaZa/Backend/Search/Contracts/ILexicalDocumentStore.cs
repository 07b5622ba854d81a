using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// Reads the documents of the local file index a query asks for, each with the file it stands for.
/// </summary>
internal interface ILexicalDocumentStore
{
    Task<PaginatedResult<LexicalDocument>?> GetPageAsync(NHibernate.ISession session, LexicalDocumentQuery query);
}
