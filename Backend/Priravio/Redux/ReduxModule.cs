using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Priravio.Modularity;

namespace Priravio.Redux;

/// <summary>
/// The module of the state stores: one dispatcher per service scope (<see cref="IDispatcher"/>). The stores themselves
/// are registered by the modules that own their state (as IStore&lt;TState&gt; of a closed state type), and the
/// startup's store initializer (AllStoresInitializer) sets each of them up from its state, handler and listener providers.
/// </summary>
internal class ReduxModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        context.Services.TryAddScoped<IDispatcher, ScopedDispatcher>();
    }
}
