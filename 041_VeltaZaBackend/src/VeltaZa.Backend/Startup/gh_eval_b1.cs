using System;
using System.Linq;
using System.Threading.Tasks;
using Castle.Windsor;

/// <summary>
/// 启动时初始化全部状态存储（每个登记的 <see cref="gh_eval_bhz{TState}"/>），由 <see cref="gh_eval_b7"/> 读取初始状态
/// </summary>
internal class gh_eval_b1
{
    private readonly gh_eval_b7 storeInitializer;
    private readonly IWindsorContainer container;

    public gh_eval_b1(gh_eval_b7 storeInitializer, IWindsorContainer container)
    {
        this.storeInitializer = storeInitializer;
        this.container = container;
    }

    public async Task eval_a(gh_eval_abb context)
    {
        var stateTypes = container.Kernel.GetAssignableHandlers(typeof(object))
            .SelectMany(handler => handler.ComponentModel.Services)
            .Where(service => service.IsGenericType && service.GetGenericTypeDefinition() == typeof(gh_eval_bhz<>))
            .Select(service => service.GetGenericArguments()[0])
            .Distinct()
            .ToArray();
        foreach (Type stateType in stateTypes)
        {
            await storeInitializer.eval_a(stateType, context.eval_gg(), typeof(gh_eval_b1));
        }
    }
}
