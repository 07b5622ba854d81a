/*
 * Picks the handler that builds feature vectors for a requested feature type by asking each
 * registered handler in turn; callers get a handler or an exception, never null.
 */
using System;
using System.Linq;
using VeltaZa.Backend.AI.Semantic.Feature.FeatureHandlers;

namespace VeltaZa.Backend.AI.Semantic.Feature;

/// <summary>
///     特征处理器工厂
/// </summary>
public static class FeatureHandlerFactory
{
    /// <summary>
    /// Shared static instances, probed in array order, so the first entry whose CanHandle accepts a
    /// type wins if two overlap.
    /// </summary>
    private static readonly IFeatureHandler[] Handlers =
    {
        new ContentOnlyFeatureHandler(),
        new ApiOrTopicFeatureHandler(),
        new EventFeatureHandler(),
        new HybridFeatureHandler()
    };

    /// <summary>
    ///     根据类型获取对应的处理器
    /// </summary>
    public static IFeatureHandler GetHandler(FeatureType type)
    {
        var handler = Handlers.FirstOrDefault(h => h.CanHandle(type));
        // If no registered handler accepts the type, ArgumentOutOfRangeException is thrown, so new
        // feature types need a handler added to the array.
        return handler ?? throw new ArgumentOutOfRangeException(nameof(type), $"未找到支持类型 {type} 的处理器");
    }
}
