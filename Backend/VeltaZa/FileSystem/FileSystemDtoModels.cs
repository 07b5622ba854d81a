/*
 * Read-only view of a detected file system change. Every property reads straight from the wrapped
 * change, so later edits to that object show through this view.
 */
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.FileSystem;

using System.ComponentModel.DataAnnotations;

[Model]
class FileSystemChangeDto
{
    private FileSystemChange _change;

    /// <summary>
    /// Only code in the same assembly can build this view.
    /// </summary>
    internal FileSystemChangeDto(FileSystemChange change)
    {
        _change = change;
    }
    public Int64 Id => _change.Id;

    public string Path => _change.Path;

    /// <summary>
    /// Only for rename.
    /// </summary>
    public string? NewPath => _change.NewPath;
    public FileSystemChangeType ChangeType => _change.ChangeType;

    public FileSystemChangeSource DetectBy => _change.DetectBy;

    public DateTime DetectAtUtc => _change.DetectAtUtc;

    public DateTime ChangeAtUtc => _change.ChangeAtUtc;


}
