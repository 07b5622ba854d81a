namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A search of the tree (api/Search/SearchTree): the query and the page asked for.
    /// </summary>
    internal class SearchTreeInput
    {
        public SearchQuery Query { get; set; }

        public PaginationInput Pagination { get; set; }
    }
}
