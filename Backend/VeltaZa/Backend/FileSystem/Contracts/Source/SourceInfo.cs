namespace VeltaZa.Backend.FileSystem.Contracts.Source;

/// <summary>
/// A search source: a folder of the source table (<c>tz_FileSystemSource</c>).
/// </summary>
internal record SourceInfo(string Id, string Path);
