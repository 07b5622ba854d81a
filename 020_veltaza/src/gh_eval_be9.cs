/// <summary>
/// 返回 <typeparamref name="TResult"/> 的后台任务
/// </summary>
internal interface gh_eval_be9<TResult> : gh_eval_be8
{
}
