/// <summary>
/// The search controller's vector search (VectorSearchService). Declared nowhere; the controller calls none of its members (semantic search is 035's).
/// </summary>
internal class VectorSearchService
{
}
