/*
 * Keeps the vector store and content extractor passed to its constructor in private fields.
 */
namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     语义索引构建器
/// </summary>
public class SemanticIndexBuilder
{
    private ISemanticVectorStore _vectorStore;
    private IContentExtractor _contentExtractor;

    public SemanticIndexBuilder(ISemanticVectorStore vectorStore, IContentExtractor contentExtractor)
    {
        _vectorStore = vectorStore;
        _contentExtractor = contentExtractor;
    }
}
