using System.Threading.Tasks;

/// <summary>
/// 应用启动时初始化的服务
/// </summary>
internal interface gh_eval_bfw
{
    Task eval_bn(gh_eval_abb context);
}
