using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// Embeds the elements the contributors cut from a file's text; an element whose embedding is stored keeps it.
/// </summary>
internal class EmbeddingGeneratorHandler(
    ITextEmbeddingGenerator generator,
    IEmbeddingStore<ISemanticElement> store,
    ISemanticElementContributor[] contributors)
{
    public async IAsyncEnumerable<ElementEmbedding> GenerateEmbeddingEntityAsync(string contentText, VeltaZa.AI.Semantic.FileSystem fileSystem, SourceInfo source)
    {
        var elements = contributors.SelectMany(contributor => contributor.Contribute(contentText, fileSystem, source)).ToList();
        var vectors = new float[elements.Count][];
        var missing = new List<int>();
        for (var i = 0; i < elements.Count; i++)
        {
            vectors[i] = await store.GetVectorAsync(elements[i]);
            if (vectors[i] is null)
            {
                missing.Add(i);
            }
        }

        if (missing.Count > 0)
        {
            var generated = await generator.GenerateAsync(missing.Select(i => elements[i].Text).ToArray());
            for (var j = 0; j < missing.Count; j++)
            {
                vectors[missing[j]] = generated[j];
            }
        }

        for (var i = 0; i < elements.Count; i++)
        {
            yield return new ElementEmbedding
            {
                Id = elements[i].Id,
                Path = fileSystem.Path,
                Sequence = elements[i].Sequence,
                KnowledgeId = fileSystem.Id,
                SourceId = source.Id,
                Text = elements[i].Text,
                FileSystemExtension = fileSystem.Extension,
                Vector = vectors[i]
            };
        }
    }
}
