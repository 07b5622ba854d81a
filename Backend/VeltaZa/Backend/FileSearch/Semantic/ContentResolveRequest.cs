/*
 * Carries a content source and query to resolve; terms and resolve options are optional and set
 * after construction.
 */
namespace VeltaZa.Backend.FileSearch.Semantic
{
    internal class ContentResolveRequest
    {
        public ContentResolveRequest(ContentSource source, string query)
        {
            Source = source;
            Query = query;
        }

        public ContentSource Source { get; set; }

        public string Query { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null unless assigned.
        /// </summary>
        public string[]? Terms { get; set; }

        public ContentResolveOptions? ContentResolveOptions { get; set; }
    }
}
