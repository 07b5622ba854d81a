/// <summary>
/// 返回 <typeparamref name="TResult"/> 的后台任务
/// </summary>
internal interface IResultTaskOperation<TResult> : ITaskOperation
{
}
