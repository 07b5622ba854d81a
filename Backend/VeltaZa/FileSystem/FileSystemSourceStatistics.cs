namespace VeltaZa.FileSystem;

/// <summary>
/// A page of a source's indexed files with their counts (<see cref="IFileSystemSourceStatisticsService"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileSystemSourceStatistics
{
}
