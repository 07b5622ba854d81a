namespace VeltaZa.Backend.Indexing.Core;

/// <summary>
/// A text span of a file to embed.
/// </summary>
internal record SemanticElement(string Id, int Sequence, string Text) : ISemanticElement;
