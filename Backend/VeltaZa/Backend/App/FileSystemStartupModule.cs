using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Modularity;
using Priravio.Utilities;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.App;

/// <summary>
/// The file system's start: its services, API services and index (with the sources' setup), the queued PaddleOCR engine
/// the test controller (api/test) releases (the startup hands it the resource folder).
/// </summary>
[DependsOn(typeof(FileSystemServicesModule), typeof(FileSystemApiModule), typeof(FileSystemIndexModule))]
internal class FileSystemStartupModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<IPaddleOcrEngine>().Forward<IInitWithContext<NamedValue>>().ImplementedBy<VeltaZa.Backend.OCR.QueuedPaddleOcrEngine>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.OCR.StorageManager>().LifestyleSingleton());
    }
}
