/*
 * Immutable record holding one directory's change-detection confirmation state: the source, the
 * status, when the last detection began and its directory process state. It overrides the record's
 * text form so that logs show a fixed label.
 */
using System;
using System.Diagnostics;
using System.Text;
using VeltaZa.Backend.FileSystem.FileChange.ChangeDetect.Events;
using VeltaZa.Core.Extensions;
using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace VeltaZa.Backend.FileSystem.FileChange.ChangeDetect.FileSystemChanges;

[DebuggerDisplay("Directory = {Directory}, SourceId = {SourceId}")]
internal record FileSystemChangeConfirmState
{
    public string Id { get; init; }
    public string SourceId { get; init; }
    public string Directory { get; init; }
    public FileSystemChangeDetectStatus Status { get; init; }
    public DateTime LastDetectBeginTime { get; init; }
    public DirectoryProcessState DirectoryProcessState { get; init; }

    #region ToString
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // The fixed label replaces the type name that records normally print.
        sb.Append("FileSystemChangeConfirmStateRecord");
        sb.Append(" { ");
        // PrintMembers returns true when it wrote any member, so the separating space before the
        // closing brace appears only then, e.g. "{ Id = a, ... }".
        if (PrintMembers(sb))
        {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }
    #endregion

}
