namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// Has an embedding vector.
/// </summary>
internal interface IHasVector
{
    float[] Vector { get; }
}
