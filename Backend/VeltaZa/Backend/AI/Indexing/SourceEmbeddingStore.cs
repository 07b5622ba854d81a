using FluentNHibernate.Cfg;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The store of the sources' embeddings; its table map adds nothing to the program's mappings (the text spans are mapped by
/// TextSpanEmbeddingMap).
/// </summary>
internal class SourceEmbeddingStore : ISourceEmbeddingStore
{
    public static void Map(MappingConfiguration mapping)
    {
    }
}
