using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition;

/// <summary>
/// The search by image tag: whether a part of a query is a tag query, and its hits.
/// </summary>
internal interface IImageRecognitionSearch
{
    bool Match(QueryMatchContext match);

    Task<QuerySearchResult> SearchAsync(QueryMatchContext match, ISearchRequest request);
}
