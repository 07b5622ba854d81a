namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The file system the index services read: whether a folder is there.</summary>
internal interface IFileSystem
{
    bool DirectoryExists(string path);
}
