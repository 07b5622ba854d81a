using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Priravio.Modularity;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The file system's API services: the data directory's size and clean (DataDirectoryCleanAppService, also the
/// FileSystemSource controller's) with what it reads: the data files' place, the sources' state, the file index's metadata, services got when needed; the OCR test's Tesseract engine; the file text service with its reader and searcher; the folder browse; the NTFS (USN) file name search with its searcher and result builder.
/// </summary>
internal class FileSystemApiModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var container = ServiceLookupHelper.GetSingletonInstanceOrNull<IWindsorContainer>(context.Services);
        container.Register(
            Component.For(typeof(IServiceAccessor<>)).ImplementedBy(typeof(ServiceAccessor<>)).LifestyleTransient(),
            Component.For<DataFileManager>().LifestyleSingleton(),
            Component.For<ISourceRepository>().ImplementedBy<SourceRepository>().LifestyleSingleton(),
            Component.For<IIndexMetadataRepository>().ImplementedBy<IndexMetadataRepository>().LifestyleSingleton(),
            Component.For<IDataFileSourceManager>().ImplementedBy<DataFileSourceManager>().LifestyleSingleton(),
            Component.For<IDataFileCleanAppService>().ImplementedBy<DataFileCleanAppService>().LifestyleSingleton(),
            Component.For<IClock>().ImplementedBy<Clock>().LifestyleSingleton(),
            Component.For<DataDirectoryCleanAppService>().LifestyleTransient(),
            Component.For<FileTextReader>().LifestyleSingleton(),
            Component.For<FileTextSearcher>().LifestyleSingleton(),
            Component.For<FileTextAppService>().LifestyleTransient(),
            Component.For<PathHasher>().LifestyleSingleton(),
            Component.For<FileSystemBrowseAppService>().LifestyleTransient(),
            Component.For<VeltaZa.Backend.FileSystem.UseCase.FileSearchUseCase>().LifestyleTransient(),
            Component.For<VeltaZa.Backend.AppServices.FileSystem.NtfsFileSearchAppService>().LifestyleTransient(),
            Component.For<VeltaZa.Backend.FileSystem.Ntfs.NtfsServiceClient>().LifestyleSingleton(),
            Component.For<VeltaZa.Backend.FileSystem.Ntfs.IUsnSearcher>().ImplementedBy<VeltaZa.Backend.FileSystem.Ntfs.UsnSearcher>().LifestyleTransient(),
            Component.For<VeltaZa.Backend.FileSystem.Ntfs.INtfsSearchResultBuilder>().ImplementedBy<VeltaZa.Backend.FileSystem.Ntfs.NtfsSearchResultBuilder>().LifestyleTransient(),
            Component.For<VeltaZa.IIocResolver>().ImplementedBy<VeltaZa.ServiceProviderIocResolver>().LifestyleTransient(),
            Component.For<gh_eval_a0l>().LifestyleTransient(),
            Component.For<FolderMoveProcessor>().LifestyleTransient(),
            Component.For<FileIndexEntryStore>().LifestyleSingleton(),
            Component.For<SourceIndexProvider>().LifestyleSingleton(),
            Component.For<FileDocumentConverter>().LifestyleSingleton(),
            Component.For<VeltaZa.FileSystem.FileAnalysis.Operations.TesseractOcrEngine>().LifestyleSingleton());
    }
}
