/// <summary>
/// The search controller's vector store (SearchVectorStore). Declared nowhere; the controller calls none of its members.
/// </summary>
internal class SearchVectorStore
{
}
