using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The version management: the versions of a file are the files of its folder with the same <see cref="FileVersionName"/>;
/// choosing the current one moves the others into the quarantine, from which they can be restored until they expire.
/// </summary>
internal class VersionManageService : IVersionManageService
{
    private const string QuarantineReason = "版本管理";
    private readonly QuarantineFileStore _fileStore;
    private readonly QuarantineAuditLog _auditLog;
    private readonly ILogger<VersionManageService> _logger;

    public VersionManageService(QuarantineFileStore fileStore, QuarantineAuditLog auditLog, ILogger<VersionManageService> logger)
    {
        _fileStore = fileStore;
        _auditLog = auditLog;
        _logger = logger;
    }

    public Task<ApiActionResult<VersionManageStartResult>> StartVersionManageAsync(StartVersionManageInput input, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(input?.Path) || !File.Exists(input.Path))
        {
            return Task.FromResult(ApiActionResult.Failed<VersionManageStartResult>(null, "文件不存在"));
        }

        var versions = FindVersions(input.Path);
        var result = new VersionManageStartResult
        {
            BaseName = FileVersionName.GetBaseName(input.Path),
            Files = versions.Select((x, i) => new VersionFileDto
            {
                Path = x.FullName,
                Size = x.Length,
                LastWriteTimeUtc = x.LastWriteTimeUtc,
                IsLatest = i == 0
            }).ToList()
        };
        return Task.FromResult(ApiActionResult.Success(result));
    }

    public async Task<ApiActionResult<bool>> SelectCurrentFileAsync(SelectCurrentFileInput input, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(input?.Path) || !File.Exists(input.Path))
        {
            return ApiActionResult.Failed<bool>(false, "文件不存在");
        }

        var current = Path.GetFullPath(input.Path);
        foreach (var other in FindVersions(current).Where(x => x.FullName != current))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var record = await _fileStore.AddAsync(other.FullName, QuarantineReason);
            _logger.LogInformation("Version {Path} moved into the quarantine ({Id}); current: {Current}", record.OriginalPath, record.Id, current);
            await _auditLog.WriteAsync("QuarantineFile", record.OriginalPath, QuarantineReason + ": " + current);
        }

        return ApiActionResult.Success(true);
    }

    /// <summary>The versions of the file in its folder (the file too), newest first.</summary>
    private static FileInfo[] FindVersions(string path)
    {
        var file = new FileInfo(path);
        var baseName = FileVersionName.GetBaseName(file.Name);
        return file.Directory!.EnumerateFiles("*" + file.Extension)
            .Where(x => FileVersionName.GetBaseName(x.Name) == baseName)
            .OrderByDescending(x => x.LastWriteTimeUtc)
            .ToArray();
    }
}
