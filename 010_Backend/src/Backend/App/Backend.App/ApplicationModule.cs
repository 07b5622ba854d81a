using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Priravio.Modularity;

namespace VeltaZa.Backend.App;

/// <summary>
/// The program's root module while 010's StartupModule (StartupPart1.cs) and the modules it depends on do not compile yet: it
/// registers what the startup initialization resolves that no compiled module registers, the module folders
/// (gh_eval_ane, as 041's BackendServicesModule does) and the wait for the data store's boot (gh_eval_bde).
/// </summary>
internal class ApplicationModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = gh_eval_aak.eval_a<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<gh_eval_ane>().LifestyleSingleton(),
            Component.For<gh_eval_bde>().LifestyleSingleton());
    }
}
