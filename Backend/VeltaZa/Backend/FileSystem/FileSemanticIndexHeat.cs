namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     文件索引类型 of a source (tz_FileSystemSource.IndexType, stored as a number).
/// </summary>
internal enum FileSemanticIndexHeat
{
    Index = 0,
    Realtime = 1,
    Visual = 2
}
