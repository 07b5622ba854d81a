/*
 * Similarity threshold constants. The default, content and summary cases share 0.2, while strict
 * is 0.4.
 */
namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     相似度阈值常量
/// </summary>
public class SimilarityThresholds
{
    /// <summary>
    ///     未设置
    /// </summary>
    public const float Unset = -1f;

    public const float Default = 0.2f;
    public const float Content = 0.2f;
    public const float Summary = 0.2f;
    public const float Strict = 0.4f;

    /// <summary>
    ///     阈值是否未设置
    /// </summary>
    public static bool IsUnset(float value)
    {
        // Any negative value counts as unset, not only the -1 sentinel.
        return value < 0f;
    }
}
