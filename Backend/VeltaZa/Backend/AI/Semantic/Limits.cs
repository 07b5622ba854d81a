/*
 * Holds compile-time constants grouping limits and settings under the BGEM3 class.
 */
namespace VeltaZa.Backend.AI.Semantic;

internal class BGEM3
{
    public const int MaxTokens = 512;
    public const int EmbeddingDim = 768;
    /// <summary>
    /// Equals MaxTokens (512) but is a separate constant, so changing one leaves the other
    /// unchanged.
    /// </summary>
    public const int ChunkingLimitsMin = 512;
    public const bool Normalize = true;
    public const ParentDocInputSource ParentDocInputSource = ParentDocInputSource.eval_a;
}
