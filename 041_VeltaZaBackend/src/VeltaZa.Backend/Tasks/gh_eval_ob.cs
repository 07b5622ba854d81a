using System.Collections.Generic;

/// <summary>
/// 启动后运行的后台任务的来源：列出要运行的后台任务
/// </summary>
internal interface gh_eval_ob
{
    IAsyncEnumerable<gh_eval_be8> eval_lw(gh_eval_abb context, gh_eval_be0 options);
}
