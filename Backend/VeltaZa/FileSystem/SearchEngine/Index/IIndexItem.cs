/*
 * Contract for index entries that expose their IndexMetadata read-only.
 */
namespace VeltaZa.FileSystem.SearchEngine.Index;

interface IIndexItem
{
	IndexMetadata Metadata { get; }
}
