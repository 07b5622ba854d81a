using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;

namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// Fixed-size records of <typeparamref name="T"/> in a memory-mapped file: a header of record count and capacity, then
/// the records in the order they were added.
/// </summary>
internal unsafe class MappedRecordStore<T> : IDisposable where T : unmanaged
{
    private const int HeaderSize = sizeof(uint) * 2;

    private readonly MemoryMappedFile _file;
    private readonly MemoryMappedViewAccessor _view;
    private readonly byte* _start;
    private bool _disposed;

    protected MappedRecordStore(FileInfo file, string name)
    {
        Name = name;
        _file = MemoryMappedFile.CreateFromFile(file.FullName, FileMode.Open, null, 0, MemoryMappedFileAccess.ReadWrite);
        _view = _file.CreateViewAccessor();
        _view.SafeMemoryMappedViewHandle.AcquirePointer(ref _start);
        _start += _view.PointerOffset;
    }

    protected MappedRecordStore(string path, string name, uint capacity)
    {
        Name = name;
        var directory = Path.GetDirectoryName(Path.GetFullPath(path));
        if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
        _file = MemoryMappedFile.CreateFromFile(path, FileMode.Create, null, HeaderSize + capacity * sizeof(T),
            MemoryMappedFileAccess.ReadWrite);
        _view = _file.CreateViewAccessor();
        _view.SafeMemoryMappedViewHandle.AcquirePointer(ref _start);
        _start += _view.PointerOffset;
        ((uint*)_start)[0] = 0;
        ((uint*)_start)[1] = capacity;
    }

    public string Name { get; }

    public uint Count => ((uint*)_start)[0];

    public uint Capacity => ((uint*)_start)[1];

    public ref T this[uint index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (index >= Count) throw new ArgumentOutOfRangeException(nameof(index));
            return ref ((T*)(_start + HeaderSize))[index];
        }
    }

    public uint Add(in T record)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        var index = Count;
        if (index >= Capacity) throw new InvalidOperationException($"Record store '{Name}' is full ({Capacity} records)");
        ((T*)(_start + HeaderSize))[index] = record;
        ((uint*)_start)[0] = index + 1;
        return index;
    }

    public void Flush()
    {
        _view.Flush();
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
