namespace VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// A predefined filter (FileSystemPredefinedFilterState's lists): a set of files a source can be limited to, e.g. documents.
/// </summary>
internal class ItemCollectingFilter
{
}
