/*
 * Wraps a file change together with the event that produced it and an effect id. The change id,
 * file id, path, change type and file version are all read live from the current change object,
 * and the file is read from the event. Because the change can be replaced while the event and
 * effect id stay fixed, the derived values move with the new change.
 */
using Newtonsoft.Json;
using System.Diagnostics;

namespace Backend.FileSystem;

[DebuggerDisplay("ChangeId={ChangeId},FileId={FileId},ChangeType={ChangeType},FileVersion={FileVersion},EffectCount={EffectCount}, Path = {Path}")]
internal class FileSystemChangeEntity
{
    private readonly FileChangeEvent changeEvent;
    private FileChange change;
    private readonly int effectId;

    public FileSystemChangeEntity(FileChangeEvent changeEvent, FileChange change, int effectId)
    {
        this.changeEvent = changeEvent;
        this.Change = change;
        this.effectId = effectId;

        // Reads the event's file getter and throws the value away, so any work or failure inside
        // that getter happens at construction rather than on first use.
        _ = changeEvent.File;
    }

    public long ChangeId => Change.Id;

    public FileChangeEvent ChangeEvent => changeEvent;

    public string? FileId => Change.FileId;

    public string? Path => Change.Path;

    public FileChangeType ChangeType => Change.ChangeType;

    public long FileVersion => Change.FileVersion;

    /// <summary>
    /// The only part of the wrapper that can be reassigned; the id, path, type and version
    /// properties above all read through it.
    /// </summary>
    public FileChange Change
    {
        get => change;
        set => change = value;
    }

    public int EffectId => effectId;

    public FileEntity? File => ChangeEvent.File;
}
