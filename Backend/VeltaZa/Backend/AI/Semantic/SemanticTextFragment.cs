namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// One text fragment of a semantic chunk batch (SemanticChunkBatch.Fragments): its text (a) is embedded.
/// </summary>
internal sealed class SemanticTextFragment
{
    public string Text { get; set; }
}
