using System.IO;
using Castle.MicroKernel.Registration;
using VeltaZa.FileSystem.FileChange;
using Castle.Windsor;
using Lucene.Net.Index;
using Lucene.Net.Util;
using Priravio.Modularity;
using Priravio.Utilities;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.eval;
using VeltaZa.Backend.Searching.Domain;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The file index and its setup: the index writer host (IndexWriterHost) over the profile's "Index" folder, written and read
/// with the search engine's analyzer (SearchEngineCore's segmenter) and the indexer that writes a source folder into it (used by
/// the sources' setup queue ISourceSetupQueue, the source store FileSystemSourceRegistry, that indexes each added source and removes a removed one).
/// </summary>
[DependsOn(typeof(FileSystemServicesModule))]
internal class FileSystemIndexModule : PriravioModule
{
    public const string IndexFolderName = "Index";

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var profileDirectory = EnvironmentInfo.GetProfileDirectory(context.Configuration);
        var indexDirectory = Path.Combine(profileDirectory.Path, IndexFolderName);
        var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For<IndexWriterHost>()
                .UsingFactoryMethod(kernel => OpenIndex(indexDirectory, kernel.Resolve<SearchEngineCore>()))
                .LifestyleSingleton(),
            Component.For<FileSystemSourceIndexer>().LifestyleSingleton(),
            Component.For<FileSystemIdGenerator>().Forward<IAsyncInitService>().LifestyleSingleton(),
            Component.For<FileSystemEntryStore>().LifestyleSingleton(),
            Component.For<Impl.IFileSystem>().ImplementedBy<Impl.PhysicalFileSystem>().LifestyleSingleton(),
            Component.For<Impl.IDriveInfoEnumService>().ImplementedBy<Impl.DriveInfoEnumService>().LifestyleSingleton(),
            Component.For<Impl.PathOptionProvider>().UsingFactoryMethod(() => new Impl.PathOptionProvider(indexDirectory)).LifestyleSingleton(),
            Component.For<Impl.IndexOptionProvider>().LifestyleSingleton(),
            Component.For<Impl.EntryAdapter>().LifestyleSingleton(),
            Component.For<Impl.IndexJobManager>().LifestyleSingleton(),
            Component.For<Impl.DirectoryWalker>().LifestyleSingleton(),
            Component.For<Impl.SearchRequestFactory>().LifestyleSingleton(),
            Component.For<Impl.IndexWriteCoordinator>().LifestyleSingleton(),
            Component.For<Impl.IndexWriterManager>().LifestyleSingleton(),
            Component.For<Impl.LuceneIndexService>().LifestyleSingleton(),
            Component.For<Services.FileRecordService>().LifestyleSingleton(),
            Component.For<IEntrySource>().ImplementedBy<Services.IndexMaintenanceJobs>().LifestyleSingleton(),
            Component.For<IFileSystemChangeBatchProcessor>().ImplementedBy<FileSystemChangeIndexProcessor>().LifestyleSingleton());
    }

    /// <summary>Opens the index writer host over the folder, creating the index when it has none.</summary>
    public static IndexWriterHost OpenIndex(string directory, SearchEngineCore engine)
    {
        var host = new IndexWriterHost(new FileSystemIndexDirectory(new DirectoryInfo(directory)));
        host.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new DictionaryAnalyzer(engine.Segmenter)));
        return host;
    }
}
