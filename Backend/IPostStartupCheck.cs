using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// 启动检查：启动完成后运行，返回发现的问题（没有问题时为空或 null）
/// </summary>
internal interface IPostStartupCheck
{
    Task<IEnumerable<StartupCheckItem>> CheckAsync(IServiceScopeContext context);
}
