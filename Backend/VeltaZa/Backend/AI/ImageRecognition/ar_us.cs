using System.Collections.Immutable;

namespace VeltaZa.Backend.AI.ImageRecognition;

/// <summary>
/// 表示按来源聚合的图像识别索引状态。
/// </summary>
internal record AggregatedRecognitionIndexState
{
    /// <summary>
    /// 获取每个识别来源对应的索引状态；默认为空字典。
    /// </summary>
    public ImmutableDictionary<RecognitionSourceKey, RecognitionSourceIndexState> SourceStates { get; init; }
        = ImmutableDictionary<RecognitionSourceKey, RecognitionSourceIndexState>.Empty;
}
