namespace Priravio.Core.Collections;

/// <summary>
/// 值实体
/// </summary>
/// <typeparam name="TTag"></typeparam>
/// <typeparam name="TValue"></typeparam>
internal class ValueEntity<TTag, TValue>
{
    /// <summary>
    /// 获取或设置对象
    /// </summary>
    public TValue Value { get; set; }

    /// <summary>
    /// 默认构造函数
    /// </summary>
    public ValueEntity()
    {
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="value">对象</param>
    public ValueEntity(TValue value)
    {
        // The value is stored as given; a null reference is accepted.
        Value = value;
    }
}
