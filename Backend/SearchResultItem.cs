/// <summary>
/// One hit a search source handler (ISearchSourceHandler) answers.
/// </summary>
internal class SearchResultItem
{
}
