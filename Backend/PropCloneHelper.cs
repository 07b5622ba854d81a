/// <summary>
/// 属性克隆帮助类
/// </summary>
internal class PropCloneHelper<TType> where TType : struct
{
    /// <summary>
    /// 数据
    /// </summary>
    private TType _Data;

    /// <summary>
    /// 默认的构造函数
    /// </summary>
    public PropCloneHelper()
    {
        // 不用做什么，只是使其可以无参数调用
    }

    /// <summary>
    /// 指定值的构造函数
    /// </summary>
    /// <param name="value">值</param>
    public PropCloneHelper(TType value)
    {
        // Goes through the Value setter, so both constructors store the value the same way.
        this.Value = value;
    }

    /// <summary>
    /// 数据
    /// </summary>
    public TType Value
    {
        // TType is a struct, so this returns a copy, and changing its fields leaves _Data
        // untouched.
        get { return _Data; }
        set { _Data = value; }
    }
}
