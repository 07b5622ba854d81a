namespace VeltaZa.Core;

/// <summary>
/// 任务标识持有的全部参数。
/// </summary>
internal class TaskIdOptions
{
    /// <summary>
    /// 打印等级
    /// </summary>
    public TaskIdLevel Level
    {
        get => _level;
        set => _level = value;
    }

    /// <summary>
    /// Null unless assigned; TaskIdBuilder.Build passes null when no level was chosen.
    /// </summary>
    private TaskIdLevel _level;
}
