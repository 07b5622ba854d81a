namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// One item of a lexical search request as a search query (ISearchPagingContext): its text read in the query language over the
/// file's name, path, content and image tags.
/// </summary>
internal class LexicalSearchQuery(string item) : SearchQuery(LocalSearchService.Parse(item, null), null, SearchEngineSource.Lexical);
