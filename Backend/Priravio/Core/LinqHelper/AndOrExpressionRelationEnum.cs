namespace Priravio.Core.LinqHelper;

/// <summary>
/// 布尔运算相关枚举
/// </summary>
public enum AndOrExpressionRelationEnum
{
    /// <summary>
    /// Or is zero, so it is this enum's default value.
    /// </summary>
    Or,
    And,
}
