using System.Diagnostics;

namespace VeltaZa.Backend;

/// <summary>
/// A text span of an indexed file and its embedding (tz_AI_TextSpanEmbedding, mapped by 035 TextSpanEmbeddingMap):
/// the span's id (<c>&lt;file id&gt;_sp_&lt;sequence&gt;</c>), the file's path, id (the knowledge) and extension, the source,
/// the span's sequence and text, and the vector.
/// </summary>
[DebuggerDisplay("Id = {Id},Text = {Text}")]
internal class TextSpanEmbedding
{
    public string Id { get; set; }
    public string KnowledgeId { get; set; }
    public string Path { get; set; }
    public string SourceId { get; set; }
    public int Sequence { get; set; }
    public string Text { get; set; }
    public string FileSystemExtension { get; set; }
    public float[] Vector { get; set; }

    public TextSpanEmbedding()
    {
    }

    public TextSpanEmbedding(string id, string path, int sequence, string knowledgeId, string sourceId, string text,
        float[] vector, string fileSystemExtension)
    {
        Id = id;
        Path = path;
        KnowledgeId = knowledgeId;
        Sequence = sequence;
        SourceId = sourceId;
        Text = text;
        Vector = vector;
        FileSystemExtension = fileSystemExtension;
    }
}
