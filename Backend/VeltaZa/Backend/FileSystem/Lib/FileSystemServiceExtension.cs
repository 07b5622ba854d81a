/*
 * Registers the file system service as scoped and its comparer, column provider and content
 * processor as singletons. It also registers `WatcherService` as a transient supervised hosted
 * service, then returns the collection so the calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Priravio.Ddd.AppService;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSystem.Lib;

public static class FileSystemServiceExtension
{
    public static IServiceCollection AddFileSystemService(this IServiceCollection services)
    {
        services.AddScoped<IFileSystemService, FileSystemService>();
        services.AddSingleton<IContentProcessor, MetadataIndexingProcessor.Processor>();
        services.AddTransient<ISupervisedHostedService, WatcherService>();


        services.AddSingleton<IFolderListComparer, FolderListComparer>();
        services.AddSingleton<IFilesColumnInfoProvider, FilesColumnInfoProvider>();

        return services;
    }
}
