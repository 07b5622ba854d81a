using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio.ErrorHandling;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The quarantine. Search sources: the rows of tz_FileSystemSource marked removing/removed (or whose removal failed);
/// restoring one marks it a source again, a purge deletes those removed longer than the retention period. Files: those the
/// version management moved into the <see cref="QuarantineFileStore"/>. Each change is written to the quarantine's log.
/// </summary>
internal class QuarantineAppService : IQuarantineAppService
{
    private readonly ISessionFactory _sessionFactory;
    private readonly FileSystemSourceRegistry _registry;
    private readonly QuarantineFileStore _fileStore;
    private readonly QuarantineAuditLog _auditLog;
    private readonly ILogger<QuarantineAppService> _logger;

    public QuarantineAppService(ISessionFactory sessionFactory, FileSystemSourceRegistry registry, QuarantineFileStore fileStore, QuarantineAuditLog auditLog, ILogger<QuarantineAppService> logger)
    {
        _sessionFactory = sessionFactory;
        _registry = registry;
        _fileStore = fileStore;
        _auditLog = auditLog;
        _logger = logger;
    }

    public async Task<IReadOnlyList<QuarantineSearchSourceDto>> ListSearchSourcesAsync(CancellationToken cancellationToken = default)
    {
        using var session = _sessionFactory.OpenSession();
        var rows = await QueryQuarantined(session).ToListAsync(cancellationToken);
        return rows
            .OrderByDescending(x => x.ModifiedAtUtc)
            .Select(x => new QuarantineSearchSourceDto
            {
                Id = x.Id,
                Path = x.Directory,
                StatusText = x.StatusText,
                QuarantinedAtUtc = x.ModifiedAtUtc,
                ExpiresAtUtc = x.ModifiedAtUtc + QuarantineFileStore.RetentionPeriod
            })
            .ToList();
    }

    public async Task<bool> RestoreSearchSourceAsync(RestoreSearchSourceInput input, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(input?.Id))
        {
            return false;
        }

        string directory;
        using (var session = _sessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            var row = await session.GetAsync<FileSystemSource>(input.Id, cancellationToken);
            if (row == null || !IsQuarantined(row.Status))
            {
                return false;
            }

            if (_registry.FindSourceByDirectory(row.Directory, false) != null)
            {
                throw new UserFriendlyException(string.Format("文件夹 '{0}' 已存在", row.Directory));
            }

            row.Status = FileSystemSourceStatus.None;
            row.StatusText = string.Empty;
            row.ModifiedAtUtc = DateTime.UtcNow;
            await session.UpdateAsync(row, cancellationToken);
            await transaction.CommitAsync(cancellationToken);
            directory = row.Directory;
        }

        _logger.LogInformation("Restored source {SourceId} from the quarantine: {Directory}", input.Id, directory);
        await _auditLog.WriteAsync("RestoreSearchSource", directory, input.Id);
        await _registry.LoadAsync();
        return true;
    }

    public async Task<int> PurgeExpiredSearchSourcesAsync(CancellationToken cancellationToken = default)
    {
        var expiredBefore = DateTime.UtcNow - QuarantineFileStore.RetentionPeriod;
        List<FileSystemSource> expired;
        using (var session = _sessionFactory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            expired = (await QueryQuarantined(session).ToListAsync(cancellationToken))
                .Where(x => x.ModifiedAtUtc <= expiredBefore)
                .ToList();
            foreach (var row in expired)
            {
                await session.DeleteAsync(row, cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
        }

        foreach (var row in expired)
        {
            _logger.LogInformation("Purged source {SourceId} from the quarantine: {Directory}", row.Id, row.Directory);
            await _auditLog.WriteAsync("PurgeSearchSource", row.Directory, row.Id);
        }

        if (expired.Count > 0)
        {
            await _registry.LoadAsync();
        }

        return expired.Count;
    }

    public async Task<IReadOnlyList<QuarantineFileDto>> ListFilesAsync(ListQuarantineFileInput? input = null, CancellationToken cancellationToken = default)
    {
        var keyword = input?.Keyword;
        return (await _fileStore.ListAsync())
            .Where(x => string.IsNullOrEmpty(keyword) || x.OriginalPath.Contains(keyword, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(x => x.QuarantinedAtUtc)
            .ToList();
    }

    public async Task<bool> RestoreFileAsync(RestoreQuarantineFileInput input, CancellationToken cancellationToken = default)
    {
        var restored = string.IsNullOrEmpty(input?.Id) ? null : await _fileStore.RestoreAsync(input.Id);
        if (restored == null)
        {
            return false;
        }

        await _auditLog.WriteAsync("RestoreFile", restored.OriginalPath, restored.Reason);
        return true;
    }

    public async Task<int> PurgeExpiredFilesAsync(CancellationToken cancellationToken = default)
    {
        var purged = await _fileStore.PurgeExpiredAsync(DateTime.UtcNow);
        foreach (var file in purged)
        {
            await _auditLog.WriteAsync("PurgeFile", file.OriginalPath, file.Reason);
        }

        return purged.Count;
    }

    private static IQueryable<FileSystemSource> QueryQuarantined(ISession session)
    {
        return session.Query<FileSystemSource>()
            .Where(x => x.Status == FileSystemSourceStatus.Removing || x.Status == FileSystemSourceStatus.Removed || x.Status == FileSystemSourceStatus.RemoveFail);
    }

    private static bool IsQuarantined(FileSystemSourceStatus status)
    {
        return status == FileSystemSourceStatus.Removing || status == FileSystemSourceStatus.Removed || status == FileSystemSourceStatus.RemoveFail;
    }
}
