namespace VeltaZa.Backend.Indexing.Core;

/// <summary>
/// A semantic element of a file with its embedding: a row of <c>tz_AI_TextSpanEmbedding</c>.
/// </summary>
internal class ElementEmbedding
{
    public string Id { get; set; }

    public string Path { get; set; }

    public int Sequence { get; set; }

    public string KnowledgeId { get; set; }

    public string SourceId { get; set; }

    public string Text { get; set; }

    public string FileSystemExtension { get; set; }

    public float[] Vector { get; set; }
}
