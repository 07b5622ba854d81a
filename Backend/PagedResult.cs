/// <summary>
/// A page of results a search source handler (ISearchSourceHandler) answers.
/// </summary>
internal class PagedResult<T>
{
}
