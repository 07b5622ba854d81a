using VeltaZa.Backend.AI.Semantic;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Drops the text spans of a deleted source, of the files under a deleted directory, or of deleted files.
/// </summary>
internal class SemanticSourceDeletedHandler(TextSpanEmbeddingStore<VeltaZa.AI.Semantic.FileSystem> store) : IFileSystemDeleteHandler
{
    public Task<int> HandleBySourceAsync(string sourceId) => store.DeleteSourcesAsync([sourceId]);

    public Task<int> HandleByDirectoryAsync(string directory) => store.DeletePathsAsync([directory]);

    public async Task<int> HandleByKnowledgeIdsAsync(IList<string> ids)
    {
        foreach (var id in ids)
        {
            await store.DeleteKnowledgeAsync(id);
        }

        return ids.Count;
    }
}
