namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// Kind of a file system change.
    /// </summary>
    public enum FileChangeType
    {
        Created,
        Modified,
        Deleted,
        Renamed
    }
}
