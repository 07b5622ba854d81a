namespace VeltaZa.Backend.AI.Onnx.Contract;

/// <summary>
///     The kind of a file's summary vector (the search DTOs and the hybrid search strategies); Any matches every kind.
/// </summary>
public enum FileSummaryVectorType
{
    Any,
    Summary,
    Template,
    Negative,
    Centroid,
    Aggregated,
    Content,
    EmbeddingText,
    FileEntry,
    Metadata,
    RawContent,
    Structure,
}
