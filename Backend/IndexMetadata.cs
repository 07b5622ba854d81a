/// <summary>
/// An entry of the index's metadata (a document the index holds or is about to write).
/// </summary>
internal class IndexMetadata
{
}
