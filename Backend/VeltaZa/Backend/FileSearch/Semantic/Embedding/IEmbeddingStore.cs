using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// The stored embeddings of semantic elements.
/// </summary>
internal interface IEmbeddingStore<in TElement> where TElement : ISemanticElement
{
    /// <summary>The stored vector of <paramref name="element"/> when one of the same id and text is stored, else null.</summary>
    Task<float[]> GetVectorAsync(TElement element);
}
