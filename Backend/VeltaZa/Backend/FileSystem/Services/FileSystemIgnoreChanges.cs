using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// Ignore rules to store in one go (<see cref="IFileSystemIgnoreRepository.AddImmediateAsync"/>).
/// </summary>
internal class FileSystemIgnoreChanges
{
    private readonly List<FileSystemIgnore> _added = new();

    public IReadOnlyList<FileSystemIgnore> Added => _added;

    public void Add(FileSystemIgnore ignore) => _added.Add(ignore);
}
