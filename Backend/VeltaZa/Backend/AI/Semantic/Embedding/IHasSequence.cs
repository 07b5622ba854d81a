namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// Has a sequence within its file (a span's: 1 the name, 1000 on the text).
/// </summary>
internal interface IHasSequence
{
    int Sequence { get; }
}
