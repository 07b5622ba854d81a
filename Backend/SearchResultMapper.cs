/// <summary>
/// The search controller's result mapper (SearchResultMapper). Declared nowhere; SearchV2Async's results come mapped from the searcher.
/// </summary>
internal class SearchResultMapper
{
}
