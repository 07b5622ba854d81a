#nullable enable

using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// The main file of the volume index: one <see cref="MainBlockRecord"/> per MFT record number.
/// </summary>
unsafe class MainBlockFile : MappedBlockFile
{
    private MainBlockFile(string path, string library, long capacity) : base(path, library, capacity) { }

    private MainBlockFile(FileInfo info, string library) : base(info, library) { }

    /// <summary>Opens the main file at <paramref name="info"/>; false when there is none.</summary>
    public static bool TryOpen(FileInfo info, string library, out MainBlockFile result)
    {
        result = info.Exists && info.Length > 0 ? new MainBlockFile(info, library) : null!;
        return result != null;
    }

    /// <summary>The number of record numbers the file holds.</summary>
    public new long RecordCount => GetSize() / sizeof(MainBlockRecord);

    /// <summary>A new main file at <paramref name="path"/> for <paramref name="count"/> record numbers.</summary>
    public static MainBlockFile Create(string path, string library, uint count) =>
        new(path, library, count * sizeof(MainBlockRecord));

    /// <summary>The record of MFT record number <paramref name="index"/>.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public MainBlockRecord* GetRecord(long index) => (MainBlockRecord*)BasePointer + index;
}
