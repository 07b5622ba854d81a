/*
 * Backs a growable block of raw memory with a memory-mapped file and exposes it through the
 * unmanaged pointer Ptr. The constructors map the file and pin a pointer to its view. Grow maps a
 * larger numbered sibling file, copies the old bytes across, deletes the previous file and swaps
 * the new mapping in. CommitToOriginalFile moves the latest sibling back onto the original path
 * and remaps it. Readers index Ptr directly, so a pointer or span taken before Grow,
 * CommitToOriginalFile or Dispose no longer points into the live mapping afterwards.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal class FileProviderFile : IDisposable {
    // Controls whether we prefer a page in file or pool resident memory
    protected bool isFile = true;

    public FileProviderFile(FileInfo fileInfo, string extension) {
        FilePath = fileInfo.FullName;
        _originalFilePath = fileInfo.FullName;
        FileExtension = extension;
        _extension = extension;
        // Opening with OpenOrCreate at the file's current length keeps its existing bytes, which
        // then show through Ptr.
        InitializeMemoryMappedFile(fileInfo.FullName, extension, fileInfo.Length);
        isFile = true;
    }

    public FileProviderFile(string filePath, string extension, long initialFileSize) {
        FilePath = filePath;
        _originalFilePath = filePath;
        FileExtension = extension;
        _extension = extension;
        InitializeMemoryMappedFile(filePath, extension, initialFileSize);
    }

    /// <summary>
    /// Maps the file at initialFileSize bytes and pins a pointer to the whole view; when isFile is
    /// false it allocates that many bytes of unmanaged memory instead. Either way the start of the
    /// block lands in Ptr, and the pinned pointer stays held until Dispose releases it.
    /// </summary>
    private unsafe void InitializeMemoryMappedFile(string filePath, string extension, long initialFileSize) {
        byte* pinnedArray = null;

        if (isFile) {
            MemoryMappedFile = MemoryMappedFile.CreateFromFile(filePath, FileMode.OpenOrCreate, null, initialFileSize);
            MemoryMappedViewAccessor = MemoryMappedFile.CreateViewAccessor();
            MemoryMappedViewAccessor.SafeMemoryMappedViewHandle.AcquirePointer(ref pinnedArray);
        } else {
            IntPtr managed = Marshal.AllocHGlobal((int)initialFileSize);
            pinnedArray = (byte*)managed.ToPointer();
        }

        Ptr = pinnedArray;
        FilePath = filePath;
        FileExtension = extension;
        InitialFileSize = initialFileSize;
    }

    private readonly string _originalFilePath;
    private readonly string _extension;

    private MemoryMappedFile MemoryMappedFile_;
    protected MemoryMappedFile MemoryMappedFile {
        get => MemoryMappedFile_;
        private set => MemoryMappedFile_ = value;
    }

    private MemoryMappedViewAccessor MemoryMappedViewAccessor_;
    protected MemoryMappedViewAccessor MemoryMappedViewAccessor {
        get => MemoryMappedViewAccessor_;
        private set => MemoryMappedViewAccessor_ = value;
    }

    private string _filePath;
    public string FilePath {
        get => _filePath;
        protected set => _filePath = value;
    }

    private string _fileExtension;
    public string FileExtension { get => _fileExtension; protected set => _fileExtension = value; }

    /// <summary>
    /// Counts the sibling files made by Grow; it supplies the suffix for the next one and tells
    /// CommitToOriginalFile whether any growth has happened.
    /// </summary>
    private int _fileCount;
    public int FileCount { get => _fileCount;
        private set => _fileCount = value;
    }

    private long _initialFileSize;
    public long InitialFileSize {
        get => _initialFileSize;
        protected set => _initialFileSize = value;
    }

    public unsafe byte* Ptr;

    private const bool NormalizePath = true;

    protected const bool IsDirMoveUnsupported = false;
    protected const bool IsFileMoveDirected = false;

    private bool _disposed;
    [NonSerialized] private string? _destFilename;

    /// <summary>
    /// Replaces the block with one of newSize bytes and keeps the first InitialFileSize bytes. For
    /// example, with the original at data.bin, the first call maps data.bin_0, copies the old bytes
    /// in and deletes data.bin. The second call maps data.bin_1 and deletes data.bin_0.
    /// </summary>
    public unsafe void Grow(long newSize) {
        if (newSize < InitialFileSize)
            throw new ArgumentOutOfRangeException($"New size {newSize} smaller than old size {InitialFileSize}");

        long oldSize = InitialFileSize;
        int fileIndex = FileCount;
        FileCount = fileIndex + 1;
        string newFilePath = _originalFilePath + "_" + fileIndex.ToString();
        string newExtension = _originalFilePath + "_" + fileIndex.ToString();
        byte* newPtr = null;

        if (isFile) {
            MemoryMappedFile newFile = MemoryMappedFile.CreateFromFile(newFilePath, FileMode.Create, null, newSize);
            MemoryMappedViewAccessor newAccessor = newFile.CreateViewAccessor();
            newAccessor.SafeMemoryMappedViewHandle.AcquirePointer(ref newPtr);
            // If the copy fails, only the new mapping is closed, so the current mapping and Ptr
            // stay usable.
            try {
                Unsafe.CopyBlockUnaligned(newPtr, Ptr, (uint)oldSize);
                newAccessor.Flush();
            } catch (Exception) {
                newFile.Dispose();
                throw;
            }

            // The old mapping keeps its file open, so it is released before the delete.
            Dispose();
            File.Delete(FilePath);
            // Dispose marks the object disposed; clearing the flag lets a later Dispose release
            // the new mapping.
            _disposed = false;
            MemoryMappedFile = newFile;
            MemoryMappedViewAccessor = newAccessor;
        } else {
            IntPtr managed = Marshal.AllocHGlobal((int)newSize);
            newPtr = (byte*)managed.ToPointer();
            Buffer.MemoryCopy(Ptr, newPtr, newSize, oldSize);
            Dispose();
            if (FilePath is not null) {
                File.Delete(FilePath);
            }
            _disposed = false;
        }

        Ptr = newPtr;
        InitialFileSize = newSize;
        FilePath = newFilePath;
        FileExtension = newExtension;
    }

    /// <summary>
    /// Moves the newest grown file back onto the original path and remaps it at the current size.
    /// With no Grow call the original is still the live file, so nothing happens. The mapping is
    /// closed first because it holds the file open. InitializeMemoryMappedFile also restores
    /// FilePath and FileExtension.
    /// </summary>
    public void CommitToOriginalFile() {
        if (FileCount == 0) 
            return;

        Dispose();
        File.Move(FilePath, _originalFilePath);
        InitializeMemoryMappedFile(_originalFilePath, _extension, InitialFileSize);
        _disposed = false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void* GetPointer(in int index) {
        return Ptr + index;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe ReadOnlySpan<char> GetChars(in ulong index, in int length) {
        return new ReadOnlySpan<char>(Ptr + index, length);
    }
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe ReadOnlySpan<char> GetChars(in uint index, in int length) {
        return new ReadOnlySpan<char>(Ptr + index, length);
    }

    public void Flush() {
        if (MemoryMappedViewAccessor is not null) {
            MemoryMappedViewAccessor.Flush();
            return;
        }

        return;
    }

    public void Dispose() {
        Dispose(true);
    }

    /// <summary>
    /// Releases the pinned view pointer and then the accessor and mapping, or frees the unmanaged
    /// block when there is no accessor. It then marks the object disposed, so a repeated call
    /// returns early.
    /// </summary>
    protected virtual unsafe void Dispose(bool disposing) {
        if (!disposing) {
            return;
        }

        if (Volatile.Read(ref _disposed)) {
            return;
        }

        if (MemoryMappedViewAccessor is null) {
            Marshal.FreeHGlobal((IntPtr)Ptr);
            Ptr = default;
        } else {
            MemoryMappedViewAccessor.SafeMemoryMappedViewHandle.ReleasePointer();
            Ptr = default;
        }

        if (MemoryMappedViewAccessor is not null) {
            MemoryMappedViewAccessor.Dispose();
        }

        if (MemoryMappedFile is not null) {
            MemoryMappedFile.Dispose();
        }

        Volatile.Write(ref _disposed, true);
    }
}
