/*
 * Holds the token arrays from text encoding preprocessing as an ONNX embedding input. The
 * constructor stores the given array references as they are, and the read-only properties return
 * those same arrays.
 */
namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     表示文本编码预处理结果。
/// </summary>
internal class OptionsModel : OnnxEmbeddingPreparedInput
{
    private readonly long[] _inputIds;
    private readonly long[] _attentionMask;
    private readonly long[] _tokenTypeIds;

    /// <summary>
    ///     初始化 <see cref="OptionsModel" /> 类的新实例。
    /// </summary>
    public OptionsModel(long[] inputIds, long[] attentionMask, long[] tokenTypeIds = null)
    {
        _inputIds = inputIds;
        _attentionMask = attentionMask;
        // Token type ids are optional; when the argument is omitted, TokenTypeIds returns null, so
        // consumers must handle its absence.
        _tokenTypeIds = tokenTypeIds;
    }

    /// <summary>
    ///     获取输入标记编号。
    /// </summary>
    public long[] InputIds
    {
        get
        {
            return _inputIds;
        }
    }

    /// <summary>
    ///     获取注意力掩码。
    /// </summary>
    public long[] AttentionMask
    {
        get
        {
            return _attentionMask;
        }
    }

    /// <summary>
    ///     获取标记类型编号。
    /// </summary>
    public long[] TokenTypeIds
    {
        get
        {
            return _tokenTypeIds;
        }
    }
}
