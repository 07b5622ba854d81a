using Castle.MicroKernel.Registration;
using Priravio.DependencyInjection.Castle;
using Priravio.Modularity;
using VeltaZa.Core;

namespace VeltaZa.Backend;

/// <summary>
/// The back end's base module: the program's settings (<see cref="AppSettings"/>) in the container for the modules that
/// depend on it; the services they take lazily (<see cref="Priravio.Startup.Init.ILazy{T}"/>) and the model unpacking.
/// </summary>
internal class BackendModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        CastleWindsorExtensions.GetWindsorContainer(context.Services).Register(
            Component.For<AppSettings>().LifestyleSingleton(),
            Component.For(typeof(Priravio.Startup.Init.ILazy<>)).ImplementedBy(typeof(Priravio.Startup.Init.LazyService<>)).LifestyleTransient(),
            Component.For<VeltaZa.Backend.AI.Semantic.IUnzipService>().ImplementedBy<VeltaZa.Backend.AI.Semantic.UnzipService>().LifestyleSingleton());
    }
}
