namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     The tensors an ONNX text embedding model takes for one encoded text (OptionsModel).
/// </summary>
internal interface OnnxEmbeddingPreparedInput
{
    long[] InputIds { get; }

    long[] AttentionMask { get; }

    long[] TokenTypeIds { get; }
}
