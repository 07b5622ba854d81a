using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// The checks the Engine2 searchers run before a search (SearchTreeQueries.eval_h on the request, eval_d on its query tree).
/// </summary>
static partial class SearchTreeQueries {
	
	public static void eval_h(VeltaZa.Backend.Search.Contracts.Models.SearchRequest request) {
		EnsureSourcesSupportQuery(request);
	}
	
	public static void eval_d(SearchTreeNode query) {
		EnsureSupportedLeaves(query);
	}
}
