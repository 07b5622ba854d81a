/// <summary>
/// The request a search source handler (ISearchSourceHandler) takes.
/// </summary>
internal class SearchSourceRequest
{
}
