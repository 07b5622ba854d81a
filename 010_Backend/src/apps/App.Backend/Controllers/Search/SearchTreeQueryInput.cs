/// <summary>
/// The api/Search/SearchTree request: the query tree, the engines asked (names of gh_eval_it), the extensions kept and the page.
/// </summary>
internal class SearchTreeQueryInput
{
    public SearchTreeNode Query { get; set; }

    public string[] SearchEngineSources { get; set; }

    public string[] AllowExtensions { get; set; }

    public gh_eval_aca Pagination { get; set; }
}
