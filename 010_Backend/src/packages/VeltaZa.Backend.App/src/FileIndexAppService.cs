namespace VeltaZa.FileSystem;

internal class FileIndexAppService(IServiceProvider serviceProvider) : gh_eval_blg(serviceProvider), IFileIndexAppService
{
}
