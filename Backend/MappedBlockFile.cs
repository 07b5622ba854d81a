#nullable enable

using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;

/// <summary>
/// A block file of the volume index: a file mapped into memory, read and written through <see cref="BasePointer"/> at byte
/// offsets (names, line entries and their text).
/// </summary>
unsafe class MappedBlockFile : IDisposable
{
    private readonly MemoryMappedFile _file;
    private readonly MemoryMappedViewAccessor _view;
    private bool _disposed;

    public readonly byte* BasePointer;

    public readonly string Library;

    public MappedBlockFile(FileInfo info, string library)
    {
        Library = library;
        _file = MemoryMappedFile.CreateFromFile(info.FullName, FileMode.Open, null, 0, MemoryMappedFileAccess.ReadWrite);
        _view = _file.CreateViewAccessor();
        BasePointer = Map(_view);
    }

    public MappedBlockFile(string path, string library, long capacity)
    {
        Library = library;
        var directory = Path.GetDirectoryName(Path.GetFullPath(path));
        if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
        _file = MemoryMappedFile.CreateFromFile(path, FileMode.Create, null, Math.Max(capacity, 1), MemoryMappedFileAccess.ReadWrite);
        _view = _file.CreateViewAccessor();
        BasePointer = Map(_view);
    }

    private static byte* Map(MemoryMappedViewAccessor view)
    {
        byte* start = null;
        view.SafeMemoryMappedViewHandle.AcquirePointer(ref start);
        return start + view.PointerOffset;
    }

    /// <summary>The text of <paramref name="length"/> chars stored at byte offset <paramref name="offset"/>.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<char> GetText(scoped in uint offset, scoped in int length) =>
        new ReadOnlySpan<char>(BasePointer + offset, length);

    /// <summary>The file's size in bytes.</summary>
    public long GetSize() => _view.Capacity;

    /// <summary>Writes what changed in memory to the file.</summary>
    public void Flush() => _view.Flush();

    /// <summary>Throws once the file is closed (before a write).</summary>
    public void ThrowIfDisposed()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
    }

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        _view.SafeMemoryMappedViewHandle.ReleasePointer();
        _view.Dispose();
        _file.Dispose();
    }
}
