/*
 * Finds a source's state in the store's state map, keyed by a string built from the source's
 * location.
 */
namespace VeltaZa.Backend.FileSystem;

internal class SourceStateSelector : StoreSelectorBase<FileSystemStoreState>
{
    public SourceState FindState(SourceLocation source)
    {
        return CollectionHelper.GetOrDefault<string, SourceState>(base.State.States, SourceKeys.GetKey(source));
    }

    public string GetStateKey(SourceLocation source)
    {
        // Builds the same key that FindState uses for its lookup.
        return SourceKeys.GetKey(source);
    }
}
