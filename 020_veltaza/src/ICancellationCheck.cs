/// <summary>
/// 后台任务的取消检查
/// </summary>
internal interface ICancellationCheck
{
    /// <summary>
    /// 是否已取消
    /// </summary>
    bool eval_o9();

    /// <summary>
    /// 抛出任务已取消的异常
    /// </summary>
    void eval_pa();
}
