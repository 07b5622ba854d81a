namespace VeltaZa.FileSystem;

/// <summary>
/// How a source's index is rebuilt (<see cref="IFileSystemSourceIndexRebuilder"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class IndexRebuildOptions
{
}
