/*
 * Sets up the file-system edition of the backend in a Castle Windsor container and the Microsoft
 * DI service collection. PreRegister always registers a product context. It then stops unless the
 * edition kind is FileSystem; otherwise it goes on to register indexing, search, history, content
 * extraction, file-operation and background components, two scoped repositories, and NHibernate
 * mappings through a nested configurator. Two components are built by inline factories: a
 * persistent item index on disk and a content index service over an in-memory Lucene directory.
 * PreInitialize then hands the built service provider to FileSystemModuleInitializer.
 */
using Castle.Core.Internal;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using FluentNHibernate.Cfg;
using Lucene.Net.Store;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Priravio.Modularity;
using Priravio.ServiceConvention.Extensions.Castle;
using VeltaZa.Backend.FileSystem.ContentIndex;
using VeltaZa.Backend.FileSystem.DataObject;
using VeltaZa.Backend.FileSystem.Helper;
using VeltaZa.Backend.FileSystem.History;
using VeltaZa.Backend.FileSystem.History.Model;
using VeltaZa.Backend.FileSystem.History.Service;
using VeltaZa.Backend.FileSystem.ItemIndex;
using VeltaZa.Backend.FileSystem.Model;
using VeltaZa.Backend.FileSystem.Peek;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Indexing.Serialization;
using VeltaZa.Backend.Search.Contracts;
using Castle.Windsor;

namespace VeltaZa.Backend.FileSystem.Module;

/// <summary>
/// Declares, through the Priravio modularity attribute, that this module depends on the backend
/// startup, backend and search modules.
/// </summary>
[DependOn(typeof(BackendStartupModule), typeof(BackendModule), typeof(SearchModule))]
internal class FileSystemModule : PriravioModule
{
    /// <summary>
    /// Kept from construction and read only when the container first resolves IndexSetupLogger, not
    /// while components are being registered.
    /// </summary>
    private readonly IConfiguration _configuration;

    /// <summary>
    /// Receives configuration so that a setting can be read later inside a container factory
    /// method; only the configuration is stored.
    /// </summary>
    public FileSystemModule(IConfiguration configuration, IHostEnvironment hostEnvironment) : base()
    {
        _configuration = configuration;
    }

    public override void PreRegister(ServiceRegistrationContext context)
    {
        base.PreRegister(context);

        var services = context.GetServices();
        // The Windsor container comes from the service collection, so the Register calls below go
        // straight to Windsor, while the AddScoped calls further down go to the collection.
        var container = WindsorExtensions.GetContainer(services);
        // IProductInfo is resolved eagerly during registration, so it must already be registered
        // and resolvable when this module's PreRegister runs.
        var productContext = new FileSystemProductContext(container.Resolve<IProductInfo>());
        // Registered as an existing instance before the edition check, so every edition gets the
        // product context, both under its own type and as IProductContext.
        container.Register(ComponentFor<FileSystemProductContext>()
            .Forward<IProductContext>()
            .Instance(productContext)
            .LifestyleSingleton());

        // Every later registration depends on this check. For any other edition kind the method
        // returns here, leaving out all file-system components, both repositories, the repository
        // configurator and the Windows-only service.
        if (productContext.GetEdition().GetKind() != EditionKind.FileSystem)
        {
            return;
        }

        // Components forwarded to IBackgroundService or IIndexLifecycle are also registered under
        // those shared services, so code that resolves them as collections sees several
        // implementations. ITimedTask is registered twice with different implementations; a plain
        // Windsor Resolve returns the first one, so both are reached only through collection
        // resolution. Entries with neither LifestyleSingleton nor ApplyDefaults take the
        // container's default lifestyle. This includes the last five background tasks and the
        // IndexTaskBuffer, which uses LifeStyle.Singleton.
        container.Register(
            ComponentFor<FileSystemIndexService>().Forward<IBackgroundService>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<FileSystemWatcherService>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<FileSystemScanService>()),
            ComponentFor<FileSystemItemCache>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<ItemChangeDispatcher>()),
            IndexRegistration.Service<IDriveProvider, DriveProvider>().LifestyleSingleton(),
            IndexRegistration.EntityComponent<FileSystemItem, FileSystemItemDocumentBuilder>(),
            IndexRegistration.EntitySource<FileSystemItem, FileSystemItemFetcher>(),
            IndexRegistration.Service<ISearchService<FileSystemItem>, FileSystemItemSearchService>(),
            IndexRegistration.Handler<FileSystemItem, FileSystemItemIndexHandler>(),
            IndexRegistration.Service<IIndexCheckService<FileSystemItem>, FileSystemItemIndexCheckService>(),
            ComponentFor<FileSystemItemIndexDirtyRepository>().LifestyleSingleton(),
            ComponentFor<FileSystemItemMergeService>()
                .Forward<IBackgroundService>()
                .Forward<IIndexLifecycle>()
                .LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<FileSystemItemPeekService>()
                .Forward<IFileSystemItemPeekService>()),
            ComponentFor<DeviceInfoProvider>()
                .Forward<VeltaZa.Indexing.Contracts.IDeviceInfoProvider>()
                .LifestyleSingleton(),
            ComponentFor<DeviceInfoCache>().LifestyleSingleton(),
            ComponentFor<IndexSetupLogger>()
                .UsingFactoryMethod<IndexSetupLogger>(CreateIndexSetupLogger, managedExternally: false)
                .LifestyleSingleton(),
            IndexRegistration.EntityComponent<FileContent, FileContentDocumentBuilder>()
                .Forward<IFileContentDocumentBuilder>(),
            IndexRegistration.EntitySource<FileContent, FileContentFetcher>(),
            IndexRegistration.Service<ISearchService<FileContent>, FileContentSearchService>(),
            IndexRegistration.Handler<FileContent, FileContentIndexHandler>(),
            IndexRegistration.Service<IFilterService<FileContent>, FileContentFilterService>(),
            WindsorExtensions.ApplyDefaults(IndexRegistration.EntityComponent<FileContent, FileContentExtractor>()),
            IndexRegistration.Handler<TagChangeHandler>(),
            IndexRegistration.Entity<ItemTag>(),
            IndexRegistration.Handler<ItemTag, ItemTagIndexHandler>(),
            IndexRegistration.EntityComponent<ItemTag, ItemTagDocumentBuilder>(),
            IndexRegistration.EntitySource<RecentItem, RecentItemFetcher>(),
            IndexRegistration.EntityComponent<RecentItem, RecentItemDocumentBuilder>()
                .Forward<IRecentItemDocumentBuilder>()
                .Forward<IIndexLifecycle>(),
            IndexRegistration.EntitySource<Favorite, FavoriteFetcher>(),
            IndexRegistration.Handler<Favorite, FavoriteIndexHandler>(),
            IndexRegistration.Service<IIndexCheckService<Favorite>, FavoriteIndexCheckService>(),
            IndexRegistration.EntitySource<MoveRenameCopyRecord, MoveRenameCopyRecordFetcher>(),
            IndexRegistration.EntityComponent<MoveRenameCopyRecord, MoveRenameCopyRecordDocumentBuilder>()
                .Forward<IMoveRenameCopyRecordDocumentBuilder>(),
            IndexRegistration.Handler<MoveRenameCopyRecord, MoveRenameCopyRecordIndexHandler>(),
            IndexRegistration.Handler<ItemHistoryHandler>(),
            ComponentFor<ItemHistoryService>().LifestyleSingleton(),
            ComponentFor<ItemChangeRepository>().LifestyleSingleton(),
            IndexRegistration.Handler<ItemCaptureHandler>(),
            IndexRegistration.Handler<ItemRestoreHandler>(),
            IndexRegistration.Linked<ItemPatchFactory, ItemPatchMechanism>(),
            IndexRegistration.Linked<IndexTask, IndexTaskQueue>(),
            WindsorExtensions.ApplyDefaults(ComponentFor<IndexTaskScheduler>()),
            ComponentFor<IUniverseDeltaService>()
                .ImplementedBy<UniverseDeltaService>()
                .LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<UniverseDeltaReader>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<UniverseDeltaWriter>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<UniverseDeltaMerger>()),
            ComponentFor<ItemSnapshotService>().LifestyleSingleton(),
            ComponentFor<IndexDatabaseService>()
                .Forward<IIndexDatabaseService>()
                .Forward<IBackgroundService>()
                .LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<IndexDatabaseBackupService>()),
            ComponentFor<DiskSpaceMonitor>().LifestyleSingleton(),
            ComponentFor<IndexDatabaseStatusProvider>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<IndexDatabaseSwitchService>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<SearchScopeService>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<IndexTaskExecutor>()),
            ComponentFor<IndexDoubleBufferStatusProvider>().LifestyleSingleton(),
            ComponentFor<IndexDoubleBufferSwitchService>().LifestyleSingleton(),
            ComponentFor<RecentlyUsedPathService>().LifestyleSingleton(),
            ComponentFor<IndexTaskBuffer>().Forward<IQueue<IndexTask>>().LifeStyle.Singleton,
            ComponentFor<ContentExtractService>().Forward<IContentExtractService>().LifestyleSingleton(),
            ComponentFor<TextExtractorPool>().LifestyleSingleton(),
            ComponentFor<TextExtractor>().LifestyleSingleton(),
            ComponentFor<ITimedTask>()
                .ImplementedBy<IndexOptimizeTimedTask>()
                .LifestyleSingleton(),
            ComponentFor<ITimedTask>()
                .ImplementedBy<IndexDataConvertTimedTask>()
                .LifestyleSingleton(),
            ComponentFor<OverallConfiguration>().LifestyleSingleton(),
            ComponentFor<OverallConfigurator>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<TimedTaskScheduler>()),
            ComponentFor<ContentIndexQueue>().Forward<IContentIndexQueue>().LifestyleSingleton(),
            ComponentFor<SpecializedFileSystemObjectService>().LifestyleSingleton(),
            ComponentFor<FileSystemItemPersistentIndex>()
                .UsingFactoryMethod<FileSystemItemPersistentIndex>(kernel =>
                {
                    // The persistent item index sits in a file-system directory at the path
                    // IndexPathHelper derives from the application paths, so its data outlives the
                    // process, unlike the content index below.
                    var indexDatabase = new IndexDatabase(
                        new FileIndexDirectory(
                            new DirectoryInfo(IndexPathHelper.GetIndexPath(kernel.Resolve<IApplicationPaths>()))),
                        null);
                    var analyzerProvider = kernel.Resolve<IndexAnalyzerProvider>();
                    var logger = kernel.Resolve<ILogger<FileSystemItemPersistentIndex>>();
                    // A fresh IndexTaskBuffer is created here. It is distinct from the
                    // IndexTaskBuffer singleton registered in this list under IQueue<IndexTask>,
                    // so this index does not hold that container-managed instance.
                    var taskBuffer = new IndexTaskBuffer();
                    var eventBus = kernel.Resolve<IEventBus<IndexChangedEvent>>();
                    // The factory runs once because the component is a singleton. Because
                    // managedExternally is false, the container keeps track of the instance
                    // returned here.
                    return new FileSystemItemPersistentIndex(indexDatabase, analyzerProvider, taskBuffer, eventBus, logger);
                }, managedExternally: false)
                .Forward<IBackgroundService>()
                .LifestyleSingleton(),
            ComponentFor<IPreviewProvider>()
                .ImplementedBy<FileSystemItemPreviewProvider>()
                .LifestyleSingleton(),
            ComponentFor<ContentIndexStatusProvider>().LifestyleSingleton(),
            IndexRegistration.Service<IContentExtractorFactory, ContentExtractorFactory>().LifestyleSingleton(),
            ComponentFor<SearchScopeExcludeService>().LifestyleSingleton(),
            ComponentFor<SearchScopeConfiguration>().LifestyleSingleton(),
            ComponentFor<ContentIndexFetcher>().LifestyleSingleton(),
            ComponentFor<IconModelService>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<IconModelGenerator>().Forward<IIconModelGenerator>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<ContentIndexService>()
                .UsingFactoryMethod<ContentIndexService>(kernel =>
                {
                    // Dependencies are resolved from the kernel when the service is first
                    // resolved. IIndexDatabaseService, ContentIndexFetcher, TextExtractor,
                    // ItemChangeRepository, ContentIndexStatusProvider and IContentIndexQueue are
                    // all singletons in this list, so the service shares those instances with
                    // their other consumers.
                    var indexDatabaseService = kernel.Resolve<IIndexDatabaseService>();
                    var analyzerProvider = kernel.Resolve<IndexAnalyzerProvider>();
                    var logger = kernel.Resolve<ILogger<ContentIndexService>>();
                    var contentIndexFetcher = kernel.Resolve<ContentIndexFetcher>();
                    var textExtractor = kernel.Resolve<TextExtractor>();
                    var itemChangeRepository = kernel.Resolve<ItemChangeRepository>();
                    var indexTaskScheduler = kernel.Resolve<IndexTaskScheduler>();
                    var contentIndexStatusProvider = kernel.Resolve<ContentIndexStatusProvider>();
                    var contentIndexQueue = kernel.Resolve<IContentIndexQueue>();
                    var eventBus = kernel.Resolve<IEventBus<IndexChangedEvent>>();
                    // This service's own IndexDatabase lives in a Lucene RAMDirectory, so its
                    // contents exist only in process memory and are lost when the process ends.
                    // The disk-backed database reaches it separately through
                    // IIndexDatabaseService.
                    return new ContentIndexService(
                        new IndexDatabase(new MemoryIndexDirectory(new RAMDirectory(), true), null),
                        contentIndexFetcher, analyzerProvider, eventBus, indexDatabaseService, textExtractor,
                        itemChangeRepository, contentIndexQueue, logger, indexTaskScheduler,
                        contentIndexStatusProvider);
                }, managedExternally: false)),
            WindsorExtensions.ApplyDefaults(ComponentFor<ThumbnailService>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<ArchiveContentReader>()),
            IndexRegistration.Handler<ItemCopyHandler>(),
            IndexRegistration.Handler<ItemMoveHandler>(),
            IndexRegistration.Handler<ItemDeleteHandler>(),
            ComponentFor<ItemOperationService>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<FileOperationService>()
                .Forward<IIndexLifecycle>()
                .Forward<IFileOperationService>()),
            ComponentFor<ContentIndexMaintenanceService>().Forward<IIndexLifecycle>().LifestyleSingleton(),
            ComponentFor<DriveMonitor>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<IndexStatisticsService>()),
            WindsorExtensions.ApplyDefaults(ComponentFor<MoveRenameCopyTracker>()),
            ComponentFor<DriveChangeWatcher>().Forward<IBackgroundService>().LifestyleSingleton(),
            IndexRegistration.EntitySource<CustomMetadata, CustomMetadataFetcher>(),
            IndexRegistration.EntityComponent<CustomMetadata, CustomMetadataDocumentBuilder>(),
            IndexRegistration.Handler<CustomMetadata, CustomMetadataIndexHandler>(),
            ComponentFor<HistoryCleanupService>()
                .Forward<IBackgroundService>()
                .Forward<IIndexLifecycle>()
                .LifestyleSingleton(),
            ComponentFor<ItemDifferenceService>().LifestyleSingleton(),
            WindsorExtensions.ApplyDefaults(ComponentFor<IndexRebuildService>()),
            ComponentFor<MoveRenameCopyIndexSyncTask>().Forward<IBackgroundService>(),
            ComponentFor<IndexTaskMonitor>().Forward<IBackgroundService>(),
            ComponentFor<FileOperationTimedTask>().Forward<IBackgroundService>(),
            ComponentFor<TagSyncTask>().Forward<IBackgroundService>(),
            ComponentFor<IndexDoubleBufferStandbyTask>().Forward<IBackgroundService>()
        );
        // These repositories are registered as scoped in the Microsoft service collection rather
        // than in Windsor, so each resolution scope gets its own instance.
        services.AddScoped<FileSystemItemRepository>();
        services.AddScoped<CustomMetadataRepository>();
        // Adds the NHibernate mapping configurator defined below; like the repositories, it is
        // registered only for the FileSystem edition.
        context.GetServices().AddScoped<IRepositoryConfigurator, FileSystemRepositoryConfigurator>();

        // WindowsOnlyOptimizeService is registered only when the process runs on Windows; on other
        // systems the container has no component for it.
        if (OperatingSystemHelper.IsWindows())
        {
            // No lifestyle is given here, so this registration uses the container's default
            // lifestyle.
            container.Register(ComponentFor<WindowsOnlyOptimizeService>());
        }
    }

    /// <summary>
    /// Runs after registration, with the built service provider.
    /// </summary>
    public override void PreInitialize(ApplicationInitializationContext context)
    {
        base.PreInitialize(context);
        // Unlike PreRegister, this call has no edition check, so FileSystemModuleInitializer runs
        // for every edition.
        FileSystemModuleInitializer.Initialize(context.GetServiceProvider());
    }

    /// <summary>
    /// Public static shorthand for Castle's Component.For, used throughout the registration list.
    /// </summary>
    public static ComponentRegistration<T> ComponentFor<T>() where T : class
    {
        return Component.For<T>();
    }

    /// <summary>
    /// Factory for the singleton IndexSetupLogger. GetValue&lt;bool&gt; yields false when the key
    /// is missing, so per-item processing logging stays off unless the setting is present and true.
    /// </summary>
    private IndexSetupLogger CreateIndexSetupLogger(IKernel kernel)
    {
        // A new logger is built on each call, but because the component is a singleton the
        // container calls this factory only once.
        var indexSetupLogger = new IndexSetupLogger();
        indexSetupLogger.SetProcessingItemLogEnabled(
            _configuration.GetValue<bool>("FileSystem:IndexSetupLog:EnableProcessingItemLog"));
        return indexSetupLogger;
    }

    /// <summary>
    /// Supplies FluentNHibernate class maps for the entities this module persists. An entity stored
    /// through NHibernate needs its map listed here, otherwise NHibernate has no mapping for the
    /// type.
    /// </summary>
    private class FileSystemRepositoryConfigurator : IRepositoryConfigurator
    {
        public void ConfigureMappings(NHibernate.Cfg.Configuration configuration,
            MappingConfiguration mappingConfiguration)
        {
            // Thirteen class maps are added. They cover index tasks, item capture, history, move
            // and delete records, file-system items and content, extraction and index status,
            // move/rename/copy records, custom metadata, file operations and drives.
            mappingConfiguration.FluentMappings.Add<IndexTaskMap>();
            mappingConfiguration.FluentMappings.Add<ItemCaptureMap>();
            mappingConfiguration.FluentMappings.Add<ItemHistoryMap>();
            mappingConfiguration.FluentMappings.Add<ItemMoveMap>();
            mappingConfiguration.FluentMappings.Add<ItemDeleteMap>();
            mappingConfiguration.FluentMappings.Add<FileSystemItemMap>();
            mappingConfiguration.FluentMappings.Add<FileContentMap>();
            mappingConfiguration.FluentMappings.Add<ContentExtractStateMap>();
            mappingConfiguration.FluentMappings.Add<ContentIndexStatusMap>();
            mappingConfiguration.FluentMappings.Add<MoveRenameCopyRecordMap>();
            mappingConfiguration.FluentMappings.Add<CustomMetadataMap>();
            mappingConfiguration.FluentMappings.Add<FileOperationMap>();
            mappingConfiguration.FluentMappings.Add<DriveMap>();
        }
    }
}
