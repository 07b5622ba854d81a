// The app-service contracts the root's contract list (AppServiceContractRegistration) names: those declared in other
// namespaces joined by aliases (the file content service is the built file text service), those declared nowhere written
// as the interfaces of their classes (the actions the root's list names), the file index service with no member (none is called).
global using IFileSystemSourceAppService = VeltaZa.FileSystem.IFileSystemSourceAppService;
global using FileSystemSourceAppService = VeltaZa.FileSystem.FileSystemSourceAppService;
global using IFilePreviewAppService = VeltaZa.FileSystem.IFilePreviewAppService;
global using FilePreviewAppService = VeltaZa.FileSystem.FilePreviewAppService;
global using IFileSystemBrowseAppService = VeltaZa.Backend.FileSystem.IFileSystemBrowseAppService;
global using IFileContentAppService = VeltaZa.Backend.FileSystem.IFileTextAppService;
global using FileContentAppService = FileTextAppService;
global using IFileIndexAppService = VeltaZa.FileSystem.IFileIndexAppService;
global using FileIndexAppService = VeltaZa.FileSystem.FileIndexAppService;

namespace VeltaZa.FileSystem
{
    /// <summary>api/app/file-preview: a file's text and a text with its keywords marked.</summary>
    internal interface IFilePreviewAppService
    {
        Task<string> HighlightFileContent(HighlightFileContentRequest request);

        Task<string> HighlightContentArraySegment(HighlightContentArraySegmentRequest request);

        Task<string> GetFileTextByPath(string path);
    }

    internal interface IFileIndexAppService
    {
    }

    internal class FileIndexAppService(IServiceProvider serviceProvider) : gh_eval_blg(serviceProvider), IFileIndexAppService
    {
    }
}
