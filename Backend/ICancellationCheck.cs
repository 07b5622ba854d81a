/// <summary>
/// 后台任务的取消检查
/// </summary>
internal interface ICancellationCheck
{
    /// <summary>
    /// 是否已取消
    /// </summary>
    bool IsCancelled();

    /// <summary>
    /// 抛出任务已取消的异常
    /// </summary>
    void ThrowCancelled();
}
