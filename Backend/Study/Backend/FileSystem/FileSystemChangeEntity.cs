/*
 * Plain settable record of one detected change: an integer key and a string change id, the change
 * type and UTC date, the file id and version, old and optional new path, and a processing status.
 */
using Study.Backend.FileSystem.AppService;
using Study.Backend.FileSystem.Contracts;
using FileSystemChangeEntityStatus = Study.Backend.FileSystem.AppService.FileSystemChangeEntityStatus;

namespace Study.Backend.FileSystem;

[DebuggerDisplay("ChangeType={ChangeType}, Path={Path}, NewPath={NewPath}, FileId={FileId}")]
class FileSystemChangeEntity
{
    public int Id { get; set; }
    /// <summary>
    /// The null! initializers mark these strings as non-null to the compiler, though they stay null
    /// until assigned.
    /// </summary>
    public string ChangeId { get; set; } = null!;

    public FileSystemWatcherChangeType ChangeType { get; set; }
    public DateTime ChangeDateUtc { get; set; }
    public string FileId { get; set; } = null!;
    public int FileVersion { get; set; }
    public string Path { get; set; } = null!;
    public string? NewPath { get; set; }

    public FileSystemChangeEntityStatus Status { get; set; }
}
