using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// 启动检查：启动完成后运行，返回发现的问题（没有问题时为空或 null）
/// </summary>
internal interface gh_eval_bgl
{
    Task<IEnumerable<gh_eval_bgo>> eval_nd(gh_eval_abb context);
}
