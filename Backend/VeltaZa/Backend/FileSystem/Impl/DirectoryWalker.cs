using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Walks a folder tree.</summary>
internal class DirectoryWalker
{
    public DirectoryWalkEnumerator Enumerate(EnumerationOptions options, DirectoryInfo directory) => new(directory, options);
}
