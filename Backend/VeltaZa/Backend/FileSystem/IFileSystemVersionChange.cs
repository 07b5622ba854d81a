namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// File system version change.
    /// </summary>
    internal interface IFileSystemVersionChange : IFileSystemChange
    {
        /// <summary>
        /// Gets file version.
        /// </summary>
        int FileVersion { get; }
    }
}
