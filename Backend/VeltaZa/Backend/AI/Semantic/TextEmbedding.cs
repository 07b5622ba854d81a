namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// A text and its embedding vector (eval_b), as the embedding service returns them and EmbeddingCache.Set keeps them.
/// </summary>
internal sealed class TextEmbedding
{
    public TextEmbedding(string text, float[] vector)
    {
        Text = text;
        Vector = vector;
    }

    public string Text { get; }

    public float[] Vector { get; }
}
