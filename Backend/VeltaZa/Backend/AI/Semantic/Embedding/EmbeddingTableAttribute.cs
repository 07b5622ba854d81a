namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// Marks a class whose rows are embeddings (EmbeddingData: the text spans of tz_AI_TextSpanEmbedding).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class EmbeddingTableAttribute : Attribute
{
}
