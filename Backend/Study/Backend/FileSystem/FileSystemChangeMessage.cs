/*
 * Carries one change-creation command through processing. It can also hold one effect of that
 * change and a file supplied up front. Error is the only mutable field and holds a failure.
 */
using Study.Backend.FileSystem.AppService;

namespace Study.Backend.FileSystem;

[DebuggerDisplay("ChangeId={Payload.ChangeId},ChangeType={Payload.ChangeType},File={File},Effect={Effect},FileVersion={Payload.FileVersion}, Path = {Path}")]
class FileSystemChangeMessage
{
    public readonly FileSystemChangeEntityCreateCommand Payload;
    public readonly FileSystemChangeEffect? Effect;
    public readonly FileSystemFileInfo? FileGiven;
    public Exception? Error;

    public FileSystemChangeMessage(
        FileSystemChangeEntityCreateCommand payload,
        FileSystemChangeEffect? effect = null,
        FileSystemFileInfo? file = null)
    {
        Effect = effect;
        FileGiven = file;
        Payload = payload;

        // When an effect is given, an assertion checks that its ChangeId matches the id of the
        // payload's change.
        if (effect != null)
            Priravio.Diagnostics.Assertion.Assert(effect.ChangeId == payload.Change.Id);
    }

    /// <summary>
    /// Returns the supplied file if there is one; otherwise it asks the payload on every access.
    /// </summary>
    public FileSystemFileInfo File => FileGiven ?? Payload.GetFile();

    public string Path => Payload.Path;
}
