using System;
using System.Linq;
using System.Threading.Tasks;
using Castle.Windsor;

/// <summary>
/// 启动时初始化全部状态存储（每个登记的 <see cref="IStore{TState}"/>），由 <see cref="StoreInitializer"/> 读取初始状态
/// </summary>
internal class AllStoresInitializer
{
    private readonly StoreInitializer storeInitializer;
    private readonly IWindsorContainer container;

    public AllStoresInitializer(StoreInitializer storeInitializer, IWindsorContainer container)
    {
        this.storeInitializer = storeInitializer;
        this.container = container;
    }

    public async Task InitializeAllAsync(IServiceScopeContext context)
    {
        var stateTypes = container.Kernel.GetAssignableHandlers(typeof(object))
            .SelectMany(handler => handler.ComponentModel.Services)
            .Where(service => service.IsGenericType && service.GetGenericTypeDefinition() == typeof(IStore<>))
            .Select(service => service.GetGenericArguments()[0])
            .Distinct()
            .ToArray();
        foreach (Type stateType in stateTypes)
        {
            await storeInitializer.InitializeStoreAsync(stateType, context.GetServiceProvider(), typeof(AllStoresInitializer));
        }
    }
}
