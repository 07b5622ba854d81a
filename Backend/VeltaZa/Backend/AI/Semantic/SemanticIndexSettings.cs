/*
 * Holds indexing options together with mutable limits: a chunk length of 3500 and 2 retries.
 */
namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     语义索引设置
/// </summary>
internal class SemanticIndexSettings
{
    public IndexingOptions Options;
    public int MaxChunkLength = 3500;
    public int MaxRetries = 2;

    public SemanticIndexSettings(IndexingOptions options)
    {
        Options = options;
    }
}
