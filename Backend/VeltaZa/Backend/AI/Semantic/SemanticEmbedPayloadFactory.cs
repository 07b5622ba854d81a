/*
 * Wraps an index, a text and an embedding into a new SemanticEmbedPayload, always written in that
 * order, so both overloads produce the same layout.
 */
namespace VeltaZa.Backend.AI.Semantic;

internal static class SemanticEmbedPayloadFactory
{
    public static SemanticEmbedPayload Create(int index, string text, float[] embedding)
    {
        var payload = new SemanticEmbedPayload();
        payload.Write(index);
        payload.Write(text);
        payload.Write(embedding);
        return payload;
    }

    /// <summary>
    /// Here text is optional, yet it is still written before the embedding, matching the other
    /// overload.
    /// </summary>
    public static SemanticEmbedPayload Create(int index, float[] embedding, string text = "")
    {
        var payload = new SemanticEmbedPayload();
        payload.Write(index);
        payload.Write(text);
        payload.Write(embedding);
        return payload;
    }
}
