/*
 * Contracts for reading file text and lines, reading archive streams and entries, and looking up
 * names in a name table.
 */
namespace VeltaZa.FileSystem;

internal interface IFileTextService
{
    Task<string> GetFileTextByPath(string path);
    Task<string[]> GetFileLines(FileLinesRequest request);
    Task<string> GetFileText(FileTextRequest request);
}

internal interface IArchiveContentReader
{
    Task<ArchiveReadResult> Read(ArchiveStreamInfo archive);
    Task<ArchiveReadResult> Read(ArchiveEntryInfo entry);
}

internal interface INameTable
{
    /// <summary>
    /// Returns a raw pointer to an entry, so callers need an unsafe context.
    /// </summary>
    unsafe NameEntry* GetEntry(in long id);
    /// <summary>
    /// A name is returned as a span of chars, found by an offset and a length.
    /// </summary>
    ReadOnlySpan<char> GetName(in uint offset, in int length);
}
