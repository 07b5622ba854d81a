/*
 * A search request type for files whose constructors take an existing request, a search input or a
 * query text group and pass it to the SearchRequest base.
 */
using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.FileSystem.Search;
using VeltaZa.Backend.Search;
using VeltaZa.Backend.Search.Models;

namespace VeltaZa.Backend.FileSystem.IndexBase;

[SearchModel]
internal class FileSearchRequest : SearchRequest
{
    public FileSearchRequest()
    {
    }

    [SetsRequiredMembers]
    public FileSearchRequest(SearchRequest request) : base(request)
    {
    }

    [SetsRequiredMembers]
    public FileSearchRequest(SearchInput input) : base(input)
    {
    }

    [SetsRequiredMembers]
    public FileSearchRequest(QueryTextGroup queryTextGroup) : base(queryTextGroup)
    {
    }

    /// <summary>
    /// Wraps the text in a one-item query group whose field names come from the set flags.
    /// </summary>
    public static FileSearchRequest Create(SearchFields fields, string text, QueryTextOptions options = QueryTextOptions.None)
    {
        return new FileSearchRequest(SearchQueryBuilder.CreateQueryTextGroup(fields, text, options));
    }
}
