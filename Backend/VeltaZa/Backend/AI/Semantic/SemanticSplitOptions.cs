namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Options of a split: how many fragments one batch (one call of the encoder) holds at most (eval_b).
/// </summary>
internal sealed class SemanticSplitOptions(int batchSize)
{
    public int GetBatchSize() => batchSize;
}
