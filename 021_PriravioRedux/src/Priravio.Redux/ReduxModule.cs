using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Priravio.Modularity;

namespace Priravio.Redux;

/// <summary>
/// The module of the state stores: one dispatcher per service scope (<see cref="IDispatcher"/>), and a store of each
/// state type that no module registers a store of its own for (the async store gh_eval_bg5, one instance per state
/// type, as gh_eval_bhx and gh_eval_bhz).
/// </summary>
internal class ReduxModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        context.Services.TryAddScoped<IDispatcher, ScopedDispatcher>();

        var container = gh_eval_aak.eval_a<IWindsorContainer>(context.Services);
        container?.Register(
            Component.For(typeof(gh_eval_bhx<>), typeof(gh_eval_bhz<>))
                .ImplementedBy(typeof(gh_eval_bg5<>))
                .LifestyleSingleton()
                .IsFallback());
    }
}
