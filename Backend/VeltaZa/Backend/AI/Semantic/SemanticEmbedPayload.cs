using System.IO;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The binary payload of one embedded chunk (index, text, vector), written in order by SemanticEmbedPayloadFactory.
/// </summary>
internal sealed class SemanticEmbedPayload
{
    private readonly MemoryStream _stream = new();
    private readonly BinaryWriter _writer;

    public SemanticEmbedPayload()
    {
        _writer = new BinaryWriter(_stream);
    }

    public void Write(int value) => _writer.Write(value);

    public void Write(string value) => _writer.Write(value ?? string.Empty);

    public void Write(float[] values)
    {
        values ??= [];
        _writer.Write(values.Length);
        foreach (var v in values)
        {
            _writer.Write(v);
        }
    }
}
