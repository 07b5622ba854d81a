namespace VeltaZa.FileSystem;

internal class FileIndexAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider), IFileIndexAppService
{
}
