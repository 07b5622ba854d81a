namespace VeltaZa.Backend.Indexing.Core;

/// <summary>
/// A piece of a file that gets an embedding: its name (sequence 1), metadata (100-110) or a content chunk (1000 on).
/// </summary>
internal interface ISemanticElement
{
    string Id { get; }

    int Sequence { get; }

    string Text { get; }
}
