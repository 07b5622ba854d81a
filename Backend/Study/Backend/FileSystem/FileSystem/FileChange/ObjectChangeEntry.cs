/*
 * Describes one entity change: the affected entity, where the change came from, a state that
 * starts as Pending, and a sequence number fixed when the entry is created.
 */
namespace Study.Backend.FileSystem.FileSystem.FileChange;

internal struct ObjectChangeEntry
{
    private readonly long sequence;
    public IFileSystemEntity FileObject;
    public ChangeOrigin Origin;
    public EntryState State;

    public ObjectChangeEntry(IFileSystemEntity fileObject, ChangeOrigin origin, long sequence)
    {
        this.State = EntryState.Pending;
        this.sequence = sequence;
        this.FileObject = fileObject;
        this.Origin = origin;
    }

    public readonly long Sequence => this.sequence;
}
