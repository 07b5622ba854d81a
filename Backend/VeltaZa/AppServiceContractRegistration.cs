/*
 * Binds each app service contract interface to its implementing class in the registry the caller
 * passes in.
 */
namespace VeltaZa;

internal static class AppServiceContractRegistration
{
    public static void Register(IAppServiceContractRegistry registry)
    {
        registry.AddContract<IFileSystemSourceAppService, FileSystemSourceAppService>();
        registry.AddContract<IFilePreviewAppService, FilePreviewAppService>();
        registry.AddContract<IFileSystemBrowseAppService, FileSystemBrowseAppService>();
        registry.AddContract<IFileContentAppService, FileContentAppService>();
        registry.AddContract<IFileIndexAppService, FileIndexAppService>();
        // FileSystemSourceAppService is registered a second time here, so the self-test source
        // contract also resolves to that class.
        registry.AddContract<VeltaZa.Backend.App.SelfTests.ISourceAppService, FileSystemSourceAppService>();
    }
}
