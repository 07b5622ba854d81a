/*
 * Contracts for walking a directory tree: the kinds of entry and walk step, the walk state kept
 * between steps, and an enumerator that yields file entries in batches.
 */
namespace VeltaZa.FileSystem;

/// <summary>
/// Directory (16) and Link (64) are separate bits, so an entry that is both a directory and a link
/// has the value 80.
/// </summary>
[Flags]
internal enum FileEntryKind
{
    None = 0,
    Directory = 16,
    Link = 64
}

internal enum DirectoryWalkStep
{
    Enter = 1,
    Leave = 2,
    File = 4,
    Skip = 8,
    /// <summary>
    /// SkipAll's value 10 is the bitwise OR of Skip (8) and Leave (2).
    /// </summary>
    SkipAll = 10
}

internal interface IDirectoryWalkState : IStateModel
{
    DirectoryWalkStatus Status { get; set; }
    string Directory { get; set; }
    FileEntry LastPopFile { get; set; }
    string LastPopDirectory { get; set; }
    DirectoryWalkStack DirectoryStack { get; set; }
}

internal interface IDirectoryEntryEnumerator
{
    IEnumerable<FileEntryBatch> Enumerate(DirectoryWalkOptions options);
}

internal interface ISourceDirectoryWalkState : IDirectoryWalkState, IStateModel
{
    string SourceId { get; set; }
}
