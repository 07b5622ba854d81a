/*
 * Specializes the generic mapped record store for NodeRecord entries. Create always builds a new
 * store through the path, name and capacity constructor. TryOpen goes through the private
 * file-based constructor only when the file already exists; otherwise it returns false with a null
 * store.
 */
namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// File-backed store of <see cref="NodeRecord"/> entries.
/// </summary>
internal class NodeRecordStore : MappedRecordStore<NodeRecord>
{
    private NodeRecordStore(FileInfo file, string name) : base(file, name)
    {
    }

    public NodeRecordStore(string path, string name, uint capacity) : base(path, name, capacity)
    {
    }

    public static NodeRecordStore Create(string path, string name, uint capacity)
    {
        return new NodeRecordStore(path, name, capacity);
    }

    public static bool TryOpen(string path, string name, out NodeRecordStore? store)
    {
        return TryOpen(new FileInfo(path), name, out store);
    }

    public static bool TryOpen(FileInfo file, string name, out NodeRecordStore? store)
    {
        store = null;
        // Only existence is checked here; an exception thrown by the constructor propagates
        // instead of turning into false.
        if (!file.Exists) return false;

        store = new NodeRecordStore(file, name);
        return true;
    }
}
