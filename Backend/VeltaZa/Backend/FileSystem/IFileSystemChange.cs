namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// File system change.
    /// </summary>
    internal interface IFileSystemChange
    {
        FileChangeType ChangeType { get; set; }

        /// <summary>
        /// Gets originate path. For renamed operations (based on file system rules), the path is old path.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets or sets destination path. This field only exists for renamed operations.
        /// </summary>
        string NewPath { get; set; }
    }
}
