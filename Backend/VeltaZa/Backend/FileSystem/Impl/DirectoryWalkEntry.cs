using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>An entry a directory walk found.</summary>
internal record DirectoryWalkEntry(FileSystemInfo FsInfo);
