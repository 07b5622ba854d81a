#nullable enable

using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;

/// <summary>
/// A block file of the volume index: a file mapped into memory, read and written through <see cref="eval_j"/> at byte
/// offsets (names, line entries and their text).
/// </summary>
unsafe class MappedBlockFile : IDisposable
{
    private readonly MemoryMappedFile _file;
    private readonly MemoryMappedViewAccessor _view;
    private bool _disposed;

    public readonly byte* eval_j;

    public readonly string eval_b;

    public MappedBlockFile(FileInfo info, string library)
    {
        eval_b = library;
        _file = MemoryMappedFile.CreateFromFile(info.FullName, FileMode.Open, null, 0, MemoryMappedFileAccess.ReadWrite);
        _view = _file.CreateViewAccessor();
        eval_j = Map(_view);
    }

    public MappedBlockFile(string path, string library, long capacity)
    {
        eval_b = library;
        var directory = Path.GetDirectoryName(Path.GetFullPath(path));
        if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
        _file = MemoryMappedFile.CreateFromFile(path, FileMode.Create, null, Math.Max(capacity, 1), MemoryMappedFileAccess.ReadWrite);
        _view = _file.CreateViewAccessor();
        eval_j = Map(_view);
    }

    private static byte* Map(MemoryMappedViewAccessor view)
    {
        byte* start = null;
        view.SafeMemoryMappedViewHandle.AcquirePointer(ref start);
        return start + view.PointerOffset;
    }

    /// <summary>The text of <paramref name="length"/> chars stored at byte offset <paramref name="offset"/>.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<char> eval_a(scoped in uint offset, scoped in int length) =>
        new ReadOnlySpan<char>(eval_j + offset, length);

    /// <summary>The file's size in bytes.</summary>
    public long eval_g() => _view.Capacity;

    /// <summary>Writes what changed in memory to the file.</summary>
    public void eval_c() => _view.Flush();

    /// <summary>Throws once the file is closed (before a write).</summary>
    public void eval_d()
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
