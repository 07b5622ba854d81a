using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Runs the change scan of one source (<see cref="gh_eval_a46"/>) as the background task "ChangeScan.&lt;source id&gt;":
/// it walks the source's folder as the index setup does and compares it with the source's files of tz_FileSystem (as the scanners of the code do:
/// a path not stored is created, a file whose last write time differs is modified, a stored path no longer there is
/// deleted). The changes go to the change queue, like the watchers' changes; the ignore rules leave out what they exclude.
/// </summary>
internal sealed class FileSystemChangeScanScheduler : gh_eval_a46
{
    public const string TaskIdPrefix = "ChangeScan.";

    private readonly gh_eval_a1c _sources;
    private readonly gh_eval_a32 _ignoreRules;
    private readonly gh_eval_a39 _changeQueue;
    private readonly gh_eval_a31 _changeIds;
    private readonly gh_eval_bex _runner;
    private readonly ISessionFactory _sessionFactory;
    private readonly ILogger<FileSystemChangeScanScheduler> _logger;
    private readonly gh_eval_a1e _subscriptionGate;

    public FileSystemChangeScanScheduler(gh_eval_a1c sources, gh_eval_a32 ignoreRules, gh_eval_a39 changeQueue, gh_eval_a31 changeIds,
        gh_eval_bex runner, ISessionFactory sessionFactory, ILogger<FileSystemChangeScanScheduler> logger, gh_eval_a1e subscriptionGate)
    {
        _subscriptionGate = subscriptionGate;
        _sources = sources;
        _ignoreRules = ignoreRules;
        _changeQueue = changeQueue;
        _changeIds = changeIds;
        _runner = runner;
        _sessionFactory = sessionFactory;
        _logger = logger;
    }

    public Task<gh_eval_be8> eval_c(string directory)
    {
        var source = _sources.eval_c(directory, false)
                     ?? throw new InvalidOperationException($"ChangeScan: no source for the folder '{directory}'");
        var task = new gh_eval_be7<int>(TaskIdPrefix + source.Id, gh_eval_bfp.eval_a("变更扫描 " + source.Directory),
            async context => await ScanAsync(source, context.eval_e().eval_ae()));
        _ = _runner.eval_d(task, task.eval_pb());
        return Task.FromResult<gh_eval_be8>(task);
    }

    /// <summary>Scans the source's folder; returns how many changes it queued.</summary>
    public async Task<int> ScanAsync(gh_eval_axl source, CancellationToken cancellationToken)
    {
        // as the code's scanner does: no change scan once the subscription has expired
        if (await _subscriptionGate.IsAllowedAsync())
        {
            throw new OperationCanceledException(SubscriptionMessages.ChangeScanExpired);
        }

        _logger.LogInformation("ChangeScanStart {Directory}", source.Directory);
        var stored = await LoadStoredAsync(source, cancellationToken);
        var onDisk = Enumerate(source.Directory, cancellationToken);
        var changes = Compare(source, stored, onDisk);
        foreach (var change in changes)
        {
            _changeQueue.a(change);
        }

        _logger.LogInformation("ChangeScanEnd {Directory}: {Stored} stored, {Count} changes", source.Directory, stored.Count, changes.Count);
        return changes.Count;
    }

    /// <summary>
    /// The changes between the stored files (path to last write time) and the files on disk.
    /// </summary>
    public List<gh_eval_a3n> Compare(gh_eval_axl source, IReadOnlyDictionary<string, DateTime?> stored, IEnumerable<FileSystemInfo> onDisk)
    {
        var changes = new List<gh_eval_a3n>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        foreach (var info in onDisk)
        {
            seen.Add(info.FullName);
            if (!stored.TryGetValue(info.FullName, out var lastWrite))
            {
                if (!_ignoreRules.eval_a(gh_eval_a4j.Created, info.FullName, info))
                {
                    changes.Add(gh_eval_a3n.ForCreated(_changeIds.b(), source, gh_eval_a3t.eval_b, info, null, null));
                }
            }
            else if (info is FileInfo && !SameTime(lastWrite, info.LastWriteTimeUtc))
            {
                if (!_ignoreRules.eval_a(gh_eval_a4j.Modified, info.FullName, info))
                {
                    changes.Add(gh_eval_a3n.ForModified(_changeIds.b(), source, gh_eval_a3t.eval_b, info, null, null));
                }
            }
        }

        foreach (var path in stored.Keys.Where(x => !seen.Contains(x)))
        {
            if (!_ignoreRules.eval_c(gh_eval_a4j.Deleted, path))
            {
                changes.Add(gh_eval_a3n.ForDeleted(_changeIds.b(), source, gh_eval_a3t.eval_b, path, (IFileSystemIndexData?)null, null, null));
            }
        }

        return changes;
    }

    private static bool SameTime(DateTime? stored, DateTime onDisk)
    {
        // timestamptz keeps microseconds; the file system may keep 100 ns ticks.
        return stored.HasValue && Math.Abs((stored.Value.ToUniversalTime() - onDisk).TotalMilliseconds) < 1;
    }

    private async Task<Dictionary<string, DateTime?>> LoadStoredAsync(gh_eval_axl source, CancellationToken cancellationToken)
    {
        using var session = _sessionFactory.OpenSession();
        var rows = await session
            .CreateSQLQuery("select \"Path\", \"LastWriteAtUtc\" from \"tz_FileSystem\" where \"SourceId\" = :sourceId and \"Path\" is not null")
            .SetParameter("sourceId", source.Id)
            .ListAsync<object[]>(cancellationToken);
        var stored = new Dictionary<string, DateTime?>(StringComparer.Ordinal);
        foreach (var row in rows)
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

        foreach (var info in Setup.FileSystemSourceIndexer.Enumerate(directory))
        {
            cancellationToken.ThrowIfCancellationRequested();
            yield return info;
        }
    }
}
