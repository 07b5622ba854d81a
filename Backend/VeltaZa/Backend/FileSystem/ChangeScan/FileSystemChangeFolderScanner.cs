using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.Backend.FileSystem.FileChange;
using VeltaZa.FileSystem.FileChange.ChangeDetect;
using VeltaZa.Backend.FileSystem.Manager;

namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>
/// The change scan of a folder of a source: it walks the folder as the index setup does and compares it with the source's
/// files of tz_FileSystem under that folder (as the scanners of the code do: a path not stored is created, a file whose last
/// write time differs is modified, a stored path no longer there is deleted). The changes go to the change queue, like the
/// watchers' changes; the ignore rules leave out what they exclude. The scan is kept (<see cref="FileSystemChangeScanCenter"/>)
/// until it ends.
/// </summary>
internal sealed class FileSystemChangeFolderScanner : IFileSystemChangeScanner
{
    private readonly FileSystemChangeIgnoreRules _ignoreRules;
    private readonly FileSystemChangeWatchQueue _changeQueue;
    private readonly FileSystemChangeTable _changeIds;
    private readonly ISessionFactory _sessionFactory;
    private readonly FileSystemChangeScanCenter _center;
    private readonly ILogger<FileSystemChangeFolderScanner> _logger;
    private readonly SubscriptionFeatureGate _subscriptionGate;

    public FileSystemChangeFolderScanner(FileSystemChangeIgnoreRules ignoreRules, FileSystemChangeWatchQueue changeQueue, FileSystemChangeTable changeIds, ISessionFactory sessionFactory,
        FileSystemChangeScanCenter center, ILogger<FileSystemChangeFolderScanner> logger, SubscriptionFeatureGate subscriptionGate)
    {
        _subscriptionGate = subscriptionGate;
        _ignoreRules = ignoreRules;
        _changeQueue = changeQueue;
        _changeIds = changeIds;
        _sessionFactory = sessionFactory;
        _center = center;
        _logger = logger;
    }

    public void Register(FileSystemChangeScanRequest request) => _center.Begin(request);

    public Task<FileSystemChangeDetecting> ScanAsync(TaskContext context, FileSystemChangeScanRequest request) => RunAsync(request, context.GetOwner().GetCancellationToken());

    public Task<FileSystemChangeDetecting> ResumeAsync(TaskContext context, FileSystemChangeScanResumeRequest request) => RunAsync(request, context.GetOwner().GetCancellationToken());

    private async Task<FileSystemChangeDetecting> RunAsync(FileSystemChangeScanRequest request, CancellationToken cancellationToken)
    {
        try
        {
            var changes = await ScanAsync(request.Source, request.Directory, cancellationToken);
            _center.End(request.Id, FileSystemChangeDetectStatus.Completed);
            return new FileSystemChangeDetecting
            {
                NewFile = changes.Count(x => x.ChangeType == FileSystemChangeType.Created),
                UpdatedFile = changes.Count(x => x.ChangeType == FileSystemChangeType.Modified),
                DeleteFile = changes.Count(x => x.ChangeType == FileSystemChangeType.Deleted),
            };
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            _center.End(request.Id, FileSystemChangeDetectStatus.Canceled);
            throw;
        }
        catch
        {
            _center.End(request.Id, FileSystemChangeDetectStatus.Fail);
            throw;
        }
    }

    /// <summary>Scans the folder of the source; returns the changes it queued.</summary>
    public async Task<List<FileSystemChange>> ScanAsync(FileSystemSource source, string directory, CancellationToken cancellationToken)
    {
        // as the code's scanner does: no change scan once the subscription has expired
        if (await _subscriptionGate.IsAllowedAsync())
        {
            throw new OperationCanceledException(SubscriptionMessages.ChangeScanExpired);
        }

        _logger.LogInformation("ChangeScanStart {Directory}", directory);
        var stored = await LoadStoredAsync(source, directory, cancellationToken);
        var onDisk = Enumerate(directory, cancellationToken);
        var changes = Compare(source, stored, onDisk);
        foreach (var change in changes)
        {
            _changeQueue.Add(change);
        }

        _logger.LogInformation("ChangeScanEnd {Directory}: {Stored} stored, {Count} changes", directory, stored.Count, changes.Count);
        return changes;
    }

    /// <summary>
    /// The changes between the stored files (path to last write time) and the files on disk.
    /// </summary>
    public List<FileSystemChange> Compare(FileSystemSource source, IReadOnlyDictionary<string, DateTime?> stored, IEnumerable<FileSystemInfo> onDisk)
    {
        var changes = new List<FileSystemChange>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        foreach (var info in onDisk)
        {
            seen.Add(info.FullName);
            if (!stored.TryGetValue(info.FullName, out var lastWrite))
            {
                if (!_ignoreRules.IsIgnored(FileSystemChangeType.Created, info.FullName, info))
                {
                    changes.Add(FileSystemChange.ForCreated(_changeIds.NextId(), source, FileIdentityType.eval_b, info, null, null));
                }
            }
            else if (info is FileInfo && !SameTime(lastWrite, info.LastWriteTimeUtc))
            {
                if (!_ignoreRules.IsIgnored(FileSystemChangeType.Modified, info.FullName, info))
                {
                    changes.Add(FileSystemChange.ForModified(_changeIds.NextId(), source, FileIdentityType.eval_b, info, null, null));
                }
            }
        }

        foreach (var path in stored.Keys.Where(x => !seen.Contains(x)))
        {
            if (!_ignoreRules.IsIgnored(FileSystemChangeType.Deleted, path))
            {
                changes.Add(FileSystemChange.ForDeleted(_changeIds.NextId(), source, FileIdentityType.eval_b, path, null, null, null));
            }
        }

        return changes;
    }

    private static bool SameTime(DateTime? stored, DateTime onDisk)
    {
        // timestamptz keeps microseconds; the file system may keep 100 ns ticks.
        return stored.HasValue && Math.Abs((stored.Value.ToUniversalTime() - onDisk).TotalMilliseconds) < 1;
    }

    private async Task<Dictionary<string, DateTime?>> LoadStoredAsync(FileSystemSource source, string directory, CancellationToken cancellationToken)
    {
        using var session = _sessionFactory.OpenSession();
        var rows = await session
            .CreateSQLQuery("select \"Path\", \"LastWriteAtUtc\" from \"tz_FileSystem\" where \"SourceId\" = :sourceId and \"Path\" is not null")
            .SetParameter("sourceId", source.Id)
            .ListAsync<object[]>(cancellationToken);
        var stored = new Dictionary<string, DateTime?>(StringComparer.Ordinal);
        var prefix = directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        foreach (var row in rows.Where(x => ((string)x[0]).StartsWith(prefix, StringComparison.Ordinal)))
        {
            stored[(string)row[0]] = row[1] == null ? null : Convert.ToDateTime(row[1]);
        }

        return stored;
    }

    private IEnumerable<FileSystemInfo> Enumerate(string directory, CancellationToken cancellationToken)
    {
        var root = new DirectoryInfo(directory);
        if (!root.Exists)
        {
            _logger.LogWarning("ChangeScanDirectoryNotExists {Directory}", directory);
            yield break;
        }

        foreach (var info in VeltaZa.Backend.FileSystem.Setup.FileSystemSourceIndexer.Enumerate(directory))
        {
            cancellationToken.ThrowIfCancellationRequested();
            yield return info;
        }
    }
}
