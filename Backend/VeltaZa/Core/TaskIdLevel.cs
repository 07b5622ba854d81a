namespace VeltaZa.Core;

/// <summary>
/// 信息详细等级，预置 Full 与 Last 两档。
/// 用 int 值而非 enum，方便业务方自由扩展。
/// </summary>
internal class TaskIdLevel
{
    private readonly int _value;

    /// <summary>
    /// Any other int is neither Full nor Last.
    /// </summary>
    private const int FullValue = -1;
    private const int LastValue = 0;

    /// <summary>全信息</summary>
    public static TaskIdLevel Full = new(FullValue);

    /// <summary>末尾信息</summary>
    public static TaskIdLevel Last = new(LastValue);

    public TaskIdLevel(int value)
    {
        _value = value;
    }

    public int Value => _value;
    /// <summary>
    /// Test the level with IsFull or IsLast rather than by reference, since new TaskIdLevel(-1) is
    /// a separate instance.
    /// </summary>
    public bool IsFull => Value == FullValue;
    public bool IsLast => Value == LastValue;
}
