using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The entries under a folder; <see cref="Reset"/> starts the walk again.</summary>
internal sealed class DirectoryWalkEnumerator : IEnumerator<DirectoryWalkEntry>
{
    private readonly DirectoryInfo _directory;
    private readonly EnumerationOptions _options;
    private IEnumerator<FileSystemInfo> _inner;

    public DirectoryWalkEnumerator(DirectoryInfo directory, EnumerationOptions options)
    {
        _directory = directory;
        _options = options;
    }

    public DirectoryWalkEntry Current { get; private set; }

    object IEnumerator.Current => Current;

    public bool MoveNext()
    {
        _inner ??= _directory.EnumerateFileSystemInfos("*", _options).GetEnumerator();
        if (!_inner.MoveNext())
        {
            Current = null;
            return false;
        }

        Current = new DirectoryWalkEntry(_inner.Current);
        return true;
    }

    public void Reset()
    {
        _inner?.Dispose();
        _inner = null;
        Current = null;
    }

    public void Dispose() => _inner?.Dispose();
}
