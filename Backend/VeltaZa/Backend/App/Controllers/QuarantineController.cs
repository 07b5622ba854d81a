/*
 * Exposes quarantine, version-management and audit-log operations as POST routes under
 * api/quarantine, and forwards every call to one of three injected services without changing the
 * input or the result. Listing, restoring and purging quarantined search sources and files go to
 * the quarantine app service. Starting version management and choosing the current file go to the
 * version manage service. Audit log queries go to a separate query service. The controller keeps
 * no state of its own apart from these references, and it passes the request's cancellation token
 * through to each call.
 */
using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// API controller handling quarantine operations.
/// </summary>
[Route("api/quarantine")]
[ApiController]
public class QuarantineController : ControllerBase
{
    /// <summary>
    /// The constructor sets these three references once and after that they are only read; each
    /// endpoint uses exactly one of them.
    /// </summary>
    private readonly IQuarantineAppService quarantineAppService;
    private readonly IQuarantineAuditLogQueryService quarantineAuditLogQueryService;
    private readonly IVersionManageService versionManageService;

    public QuarantineController(IQuarantineAppService quarantineAppService, IQuarantineAuditLogQueryService quarantineAuditLogQueryService, IVersionManageService versionManageService)
    {
        this.quarantineAppService = quarantineAppService;
        this.quarantineAuditLogQueryService = quarantineAuditLogQueryService;
        this.versionManageService = versionManageService;
    }

    [MethodName("查询隔离区搜索源")]
    [HttpPost("searchsource/list")]
    public Task<IReadOnlyList<QuarantineSearchSourceDto>> ListSearchSourcesAsync(CancellationToken cancellationToken = default)
    {
        return quarantineAppService.ListSearchSourcesAsync(cancellationToken);
    }

    [MethodName("恢复隔离区搜索源")]
    [HttpPost("searchsource/restore")]
    public Task<bool> RestoreSearchSourceAsync(RestoreSearchSourceInput input, CancellationToken cancellationToken = default)
    {
        return quarantineAppService.RestoreSearchSourceAsync(input, cancellationToken);
    }

    /// <summary>
    /// The purge endpoints take no input, so the service alone decides which entries count as
    /// expired; its int result goes back to the client unchanged.
    /// </summary>
    [MethodName("清除隔离区搜索源")]
    [HttpPost("searchsource/purge")]
    public Task<int> PurgeExpiredSearchSourcesAsync(CancellationToken cancellationToken = default)
    {
        return quarantineAppService.PurgeExpiredSearchSourcesAsync(cancellationToken);
    }

    /// <summary>
    /// The input may be omitted; null is passed straight through, so the service decides how an
    /// absent filter is treated.
    /// </summary>
    [MethodName("查询隔离区文件")]
    [HttpPost("file/list")]
    public Task<IReadOnlyList<QuarantineFileDto>> ListFilesAsync(ListQuarantineFileInput? input = null, CancellationToken cancellationToken = default)
    {
        return quarantineAppService.ListFilesAsync(input, cancellationToken);
    }

    [MethodName("恢复隔离区文件")]
    [HttpPost("file/restore")]
    public Task<bool> RestoreFileAsync(RestoreQuarantineFileInput input, CancellationToken cancellationToken = default)
    {
        return quarantineAppService.RestoreFileAsync(input, cancellationToken);
    }

    [MethodName("清除隔离区文件")]
    [HttpPost("file/purge")]
    public Task<int> PurgeExpiredFilesAsync(CancellationToken cancellationToken = default)
    {
        return quarantineAppService.PurgeExpiredFilesAsync(cancellationToken);
    }

    /// <summary>
    /// Unlike the quarantine endpoints above, which return plain values, the version-management
    /// endpoints return ApiActionResult wrappers built by the service, so the service also decides
    /// success or failure.
    /// </summary>
    [MethodName("开始版本管理")]
    [HttpPost("versionmanage/start")]
    public Task<ApiActionResult<VersionManageStartResult>> StartVersionManageAsync(StartVersionManageInput input, CancellationToken cancellationToken = default)
    {
        return versionManageService.StartVersionManageAsync(input, cancellationToken);
    }

    [MethodName("选择当前版本")]
    [HttpPost("versionmanage/selectcurrentfile")]
    public Task<ApiActionResult<bool>> SelectCurrentFileAsync(SelectCurrentFileInput input, CancellationToken cancellationToken = default)
    {
        return versionManageService.SelectCurrentFileAsync(input, cancellationToken);
    }

    /// <summary>
    /// Audit logs are read through their own query service rather than the quarantine app service
    /// used by the list and restore endpoints.
    /// </summary>
    [MethodName("查询日志")]
    [HttpPost("log/query")]
    public Task<IReadOnlyList<QuarantineAuditLogDto>> QueryAuditLogsAsync(QueryQuarantineAuditLogInput input, CancellationToken cancellationToken = default)
    {
        return quarantineAuditLogQueryService.QueryLogsAsync(input, cancellationToken);
    }
}
