namespace VeltaZa.Backend.FileSystem;

/// <summary>A source as the sources' state holds it (FileSystemSourceStateLoader): the row of tz_FileSystemSource with its volume.</summary>
internal static class FileSystemSourceMapper
{
    public static FileSystemSourceDirectoryState ToDirectoryState(FileSystemSource source, FileVolumeState volume)
    {
        source.Volume = volume;
        return source;
    }
}
