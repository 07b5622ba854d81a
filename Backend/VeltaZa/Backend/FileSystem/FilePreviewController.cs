/*
 * Serves files from the local file system by path and wraps a checksum computation in a reusable
 * async operation. Both controller actions can check the path against the file-system settings,
 * take the file name from the path and return a physical file result. The content type comes from
 * MimeKit's extension lookup, with octet-stream as the fallback. GetFileSummaryInfoOperation
 * starts one checksum computation on the first call and shares it with later calls. It turns any
 * exception into a result object.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using NHibernate;
using VeltaZa.Backend.FileSystem.Checksum;
using VeltaZa.Backend.FileSystem.Contracts.Dtos;
using VeltaZa.Backend.FileSystem.Providers;

namespace VeltaZa.Backend.FileSystem;

[ApiController]
[Route("api/FilePreview/[action]")]
class FilePreviewController : AppControllerBase {
    private readonly ISession session;
    private readonly FileSystemService fileSystemService;
    private readonly FileSystemSettingService fileSystemSettingService;
    private readonly FileChecksumCacheManager fileChecksumCacheManager;
    private FileChecksumService? checksumService;

    /// <summary>
    /// Resolves FileSystemService, FileSystemSettingService and the cache manager from the service
    /// provider, then forwards them with the session and the optional checksum service to the
    /// internal constructor.
    /// </summary>
    public FilePreviewController(IServiceProvider sc,
        ISession session,
        FileSystemProvider fileSystemProvider,
        FileChecksumCacheManager fileChecksumCacheManager,
        FileChecksumService? checksumService)
        : this(sc,
            session,
            sc.GetRequiredService<FileSystemService>(),
            sc.GetRequiredService<FileSystemSettingService>(),
            sc.GetRequiredService<FileChecksumCacheManager>(),
            checksumService) {
    }

    internal FilePreviewController(IServiceProvider sc,
        ISession session,
        FileSystemService fileSystemService,
        FileSystemSettingService fileSystemSettingService,
        FileChecksumCacheManager fileChecksumCacheManager,
        FileChecksumService? checksumService) : base(sc) {
        this.session = session;
        this.fileSystemService = fileSystemService;
        this.fileSystemSettingService = fileSystemSettingService;
        this.fileChecksumCacheManager = fileChecksumCacheManager;
        this.checksumService = checksumService;
    }

    public ActionResult FileByPath([FromQuery] string path, [FromQuery] string? fileContentType) {
        {
            // The path is checked only when IsValidPath is on; otherwise it goes to PhysicalFile
            // unchecked. A failed check returns a text message instead of a file.
            if (fileSystemSettingService.IsValidPath && !fileSystemSettingService.IsValidPathValue(path)) return Content("非法路径");
            var fileName = Path.GetFileName(path);
            // An explicit fileContentType wins; otherwise the type is looked up from the
            // extension, e.g. "a/b/report.pdf" gives application/pdf and the download name
            // "report.pdf".
            return PhysicalFile(path, fileContentType ?? GetFileContentType(path), fileName);
        }
    }

    public IActionResult FileStreamByPath(string path) {
        {
            if (fileSystemSettingService.IsValidPath && !fileSystemSettingService.IsValidPathValue(path)) return Content("非法路径");

            var fileName = Path.GetFileName(path);
            // Unlike FileByPath, the caller cannot override the content type; it comes from the
            // file name alone.
            return new PhysicalFileResult(path, GetFileContentType(fileName)) {
                FileDownloadName = fileName
            };
        }
    }

    public static string GetFileContentType(string path) {
        var isExist = TryGetContentType(path, out var contentType);
        return isExist ? contentType : "application/octet-stream";
    }

    public static bool TryGetContentType(string path, out string contentType) {

        //获取文件类型
        contentType = MimeTypes.GetMimeType(path);
        return contentType != null;
    }
}

internal class GetFileSummaryInfoOperation : AsyncOperation
{
    private readonly FileChecksumService _checksumService;
    private readonly FileChecksumRequest request;
    private OperationToken? _cancellationToken;
    private Task<FileChecksumResult>? _checksumTask;

    public GetFileSummaryInfoOperation(FileChecksumService checksumService, FileChecksumRequest request, OperationToken? cancellationToken = null)
    {
        _checksumService = checksumService;
        this.request = request;
        // A null token is replaced with OperationToken.None, so ComputeAsync is never handed null
        // from here.
        _cancellationToken = cancellationToken ?? OperationToken.None;
    }

    public async Task<FileChecksumResult> SubmitAsync()
    {
        try
        {
            // The task is created once and reused, so repeated calls share one computation. A
            // faulted task rethrows on every await and is caught below each time.
            _checksumTask ??= _checksumService.ComputeAsync(request, _cancellationToken);
            return await _checksumTask;
        }
        catch (Exception ex)
        {
            // Failures are returned as an error result rather than thrown.
            return new FileChecksumResult(ex);
        }
    }

    public async Task<string> GetDesiredHashAsync()
    {
        // SubmitAsync does not throw, so DesiredHash is read from whatever result it produced,
        // including an error result.
        var resp = await this.SubmitAsync();
        return resp.DesiredHash;
    }
}
