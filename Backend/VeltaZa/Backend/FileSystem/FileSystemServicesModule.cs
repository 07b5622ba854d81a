using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Priravio.Modularity;
using Priravio.Modular.Base;
using Priravio.Redux;
using Priravio.Startup.Init;
using VeltaZa.Backend.FileSystem.ChangeScan;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;
using VeltaZa.Backend.FileSystem.Manager;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The file system's services: its tables (the data access contributor), the ignore rules, the volumes (the OS volume store, the volume service and its change detection task),
/// the file content provider and the file preview's path settings and checksums; the sources (the source store FileSystemSourceRegistry, its load task with the volumes it reads, and setup queue; the search sources over HTTP).
/// </summary>
internal class FileSystemServicesModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<IDataAccessConfigurationContributor>().ImplementedBy<FileSystemDataAccessContributor>(),
            Component.For<VeltaZa.Backend.FileSystem.Services.IFileSystemIgnoreRepository>().ImplementedBy<VeltaZa.Backend.FileSystem.Services.FileSystemIgnoreRepository>().LifestyleSingleton(),
            Component.For<FileSystemDispatcher>().LifestyleSingleton(),
            Component.For<OsVolumeStore>().LifestyleSingleton(),
            Component.For<DefaultFileContentProvider>().Forward<IAsyncInitService>().LifestyleSingleton(),
            Component.For<FileSystemSettingService>().LifestyleSingleton(),
            Component.For<Store.FileSystemStore>().Forward<Store.IFileSystemStore>().LifestyleSingleton(),
            Component.For<Store.FileSystemStoreStartupTask>().Forward<VeltaZa.Backend.AppService.DependencyInjection.IStartupTask>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.FileSystem.Providers.FileSystemProvider>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.FileSystem.Checksum.FileChecksumCacheManager>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.FileSystem.Checksum.FileChecksumService>().LifestyleSingleton(),
            Component.For<VolumeService>().Forward<IVolumeService>().Forward<IInit>().Forward<IEntrySource>()
                .DependsOn(Dependency.OnComponent(typeof(IDispatcher), typeof(FileSystemDispatcher)))
                .LifestyleSingleton(),
            Component.For<Priravio.Ddd.AppService.IStateService<FileSystemTopologyState>>()
                .UsingFactoryMethod(kernel => new Priravio.Ddd.AppService.StateService<FileSystemTopologyState>(new FileSystemTopologyState(), kernel.Resolve<VolumeService>()))
                .LifestyleSingleton(),
            Component.For<FileSystemSourceRegistry>().Forward<IFileSystemSourceRegistry>().Forward<ISourceSetupQueue>().Forward<IEntrySource>()
                .DependsOn(Dependency.OnComponent(typeof(IDispatcher), typeof(FileSystemDispatcher)))
                .LifestyleSingleton(),
            Component.For<IStore<FileSystemSourceState>>().UsingFactoryMethod(kernel => kernel.Resolve<FileSystemSourceRegistry>().Store).LifestyleSingleton(),
            Component.For<IEffectHandlerProvider<FileSystemSourceState>>().ImplementedBy<gh_eval_a0x.FileSystemSourceHubEffects>().LifestyleSingleton(),
            Component.For<ISearchSourceService>().ImplementedBy<SearchSourceService>().LifestyleSingleton(),
            Component.For<IBleManageService>().ImplementedBy<BleManageService>().LifestyleSingleton(),
            Component.For<INetworkShareManageService>().ImplementedBy<NetworkShareManageService>().LifestyleSingleton());
        // Change detection: the filter rules, the watchers of the sources' folders and the change queue.
        container.Register(
            Component.For<FileSystemFilterStore>().Forward<IFileSystemFilter>().Forward<IStore<FileSystemFilterState>>().LifestyleSingleton(),
            Component.For<IStateLoader<FileSystemFilterState>>().UsingFactoryMethod(kernel => new FileSystemFilterStateLoader(kernel.Resolve<NHibernate.ISessionFactory>().OpenSession()))
                .LifestyleTransient(),
            Component.For<FileSystemChangeIgnoreRules>().LifestyleSingleton(),
            Component.For<SubscriptionFeatureGate>().LifestyleSingleton(),
            Component.For<ISqlDialect>().ImplementedBy<PostgreSqlDialect>().LifestyleSingleton(),
            Component.For<IPostStartupCheck>().ImplementedBy<FileSystemStartup>().LifestyleSingleton(),
            Component.For<FileSystemChangeTable>().Forward<IAsyncInitService>().LifestyleSingleton(),
            Component.For<PathSourceResolver>().LifestyleSingleton(),
            Component.For<FileSystemChangeWatchQueue>().Forward<IEntrySource>().UsingFactoryMethod(kernel => new FileSystemChangeWatchQueue(
                () => kernel.ResolveAll<VeltaZa.FileSystem.FileChange.IFileSystemChangeBatchProcessor>(),
                kernel.Resolve<Microsoft.Extensions.Logging.ILogger<FileSystemChangeWatchQueue>>())).LifestyleSingleton(),
            Component.For<IFileSystemChangeScanManager>().Forward<IEntrySource>().ImplementedBy<ChangeScan.FileSystemChangeScanManager>().LifestyleSingleton(),
            Component.For<ChangeScan.FileSystemChangeScanCenter>().Forward<VeltaZa.Backend.Tasks.ITaskOperationCenter<ChangeScan.FileSystemChangeScansState>>().LifestyleSingleton(),
            Component.For<FileChange.IFileSystemChangeScanner>().ImplementedBy<ChangeScan.FileSystemChangeFolderScanner>().LifestyleSingleton(),
            Component.For<ChangeScan.IFileSystemChangeScanValidator>().ImplementedBy<ChangeScan.FileSystemChangeScanValidator>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.Tasks.ITaskOperationScheduler>().UsingFactoryMethod(kernel => kernel.Resolve<TaskRunner>(), managedExternally: true).LifestyleSingleton(),
            Component.For<IMessageSender>().UsingFactoryMethod(kernel => kernel.Resolve<HubMessenger>(), managedExternally: true).LifestyleSingleton(),
            Component.For(typeof(ILocalizer<>)).ImplementedBy(typeof(Localizer<>)).LifestyleSingleton(),
            Component.For<FileSystemChangeWatchService>().Forward<IEntrySource>().UsingFactoryMethod(kernel => new FileSystemChangeWatchService(
                kernel.Resolve<IFileSystemSourceRegistry>(), kernel.Resolve<FileSystemChangeIgnoreRules>(), kernel.Resolve<FileSystemChangeWatchQueue>(), kernel.Resolve<IBackendActivity>(),
                kernel.Resolve<SubscriptionFeatureGate>(), kernel.Resolve<FileSystemChangeTable>(), kernel.Resolve<PathSourceResolver>(),
                () => kernel.ResolveAll<IFileSystemChangeListener>(), kernel.Resolve<Microsoft.Extensions.Logging.ILoggerFactory>())).LifestyleSingleton());
        // The NTFS volume index: the versions of the volumes' indexes (the last-modifier store and task), the per-volume change databases, the volume provider
        // (an index and its accessor per NTFS volume; task BuildNtfsFor_All_NTFS_Volume when elevated).
        container.Register(
            Component.For<VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.Outbox.Repository.SessionProvider>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.IBackgroundTaskQueue>()
                .ImplementedBy<VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.BackgroundTaskQueue>().LifestyleSingleton(),
            Component.For<LastModifierStore>().Forward<VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.IReduxStore<VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models.LastModifierInfo>>().LifestyleSingleton(),
            Component.For<NtfsIndexSettings>().LifestyleSingleton(),
            StateStoreRegistrations.Store<NtfsChangeDatabaseState>(),
            Component.For<NtfsChangeDatabaseManager>().Forward<IAsyncInitService>().LifestyleSingleton(),
            Component.For<DordeTo.VolumeProvider>().Forward<IAsyncInitService>().Forward<IEntrySource>().LifestyleSingleton(),
            Component.For<LastModifierTask>().Forward<IAsyncInitService>().LifestyleSingleton());
    }
}
