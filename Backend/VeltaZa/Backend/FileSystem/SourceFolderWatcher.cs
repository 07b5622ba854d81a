/*
 * Watches a folder tree for file and directory changes and turns each filesystem event into a
 * numbered change record. Start either builds the watcher at once or, when the folder is missing,
 * polls in the background until it appears. Every event handler applies the same gates in order:
 * lifetime cancellation, the suspension check, then the ignore rules. A change that passes is
 * appended to the shared change queue and then handed to each listener. The lifetime's status
 * changes pause and restart the watcher, and its cancellation disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Startup;
using VeltaZa.ContentExtract;
using Priravio.Redux;
using VeltaZa.Backend.FileSystem.Manager;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Holds the single active watcher in _watcher, which stays null until the directory exists;
/// Dispose only acts on a watcher that has been set.
/// </summary>
class SourceFolderWatcher :
    IDisposable
{
    private readonly FileSystemChangeIgnoreRules _ignoreRules;
    private readonly ILogger _logger;
    private readonly IFileSystemChangeListener[] _listeners;
    private FileSystemChangeWatcher _watcher;
    private readonly FileSystemChangeWatchQueue _changeQueue;
    private readonly IBackendActivity _activity;
    private readonly SubscriptionFeatureGate _suspension;
    private readonly FileSystemChangeTable _changeIdSource;
    private readonly PathSourceResolver _renameResolver;
    private bool _disposed;

    public SourceFolderWatcher(
        FileSystemChangeIgnoreRules ignoreRules,
        ILogger logger,
        IEnumerable<IFileSystemChangeListener> listeners,
        IBackendActivity activity,
        FileSystemChangeWatchQueue changeQueue,
        SubscriptionFeatureGate suspension,
        FileSystemChangeTable changeIdSource,
        PathSourceResolver renameResolver)
    {
        _ignoreRules = ignoreRules;
        _logger = logger;
        // A null listener sequence leaves _listeners null, which every handler checks before
        // dispatching; otherwise the sequence is copied into an array once, here.
        IFileSystemChangeListener[]? listenerArray;
        if (listeners == null)
        {
            listenerArray = null;
        }
        else
        {
            listenerArray = Enumerable.ToArray(listeners);
        }
        _listeners = listenerArray;
        _activity = activity;
        _suspension = suspension;
        _changeIdSource = changeIdSource;
        _renameResolver = renameResolver;
        _changeQueue = changeQueue;
    }
    public void Start(string directory, FileSystemSource source, BackgroundTaskOwner lifetime)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        // Start returns without waiting when the directory is missing; the delegate passed to
        // StartNew is async and its task is not awaited.
        if (!Directory.Exists(directory))
        {
            _logger.LogWarning("ChangeWatchDirectoryNotExists {Directory}", directory);
            Task.Factory.StartNew(async delegate
            {
                // Checks every 30 seconds. The loop ends either when the directory appears or when
                // the lifetime is cancelled, and the steps below run in both cases.
                while (!Directory.Exists(directory) && !lifetime.IsCancelled())
                {
                    await Task.Delay(TimeSpan.FromSeconds(30.0));
                }
                _logger.LogInformation("ChangeWatchDirectoryNotExists {Directory} -> Directory loaded", directory);
                FileSystemChangeWatcher watcher = CreateWatcher(directory, source, lifetime);
                SubscribeToLifetime(lifetime, watcher);
                _watcher = watcher;
                watcher.Start();
                CancellationToken cancellationFlag = lifetime.GetCancellationToken();
                // Registering on a token that is already cancelled runs Dispose straight away.
                cancellationFlag.Register(Dispose);
            });
            return;
        }
        try
        {
            // Probes the directory before any watcher is built. An exception from the probe is
            // logged and rethrown, so Start fails and no watcher is created.
            new DirectoryInfo(directory).EnumerateFileSystemInfos();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "ChangeWatchStart -> ErrorEnumerateFileSystemInfos, {Directory}", directory);
            throw;
        }
        _logger.LogInformation("ChangeWatchStart {Directory}", directory);
        FileSystemChangeWatcher c = CreateWatcher(directory, source, lifetime);
        SubscribeToLifetime(lifetime, c);
        CancellationToken cancellationToken = lifetime.GetCancellationToken();
        // Dispose is registered before the watcher is assigned. If it runs in that gap, it sees a
        // null _watcher and only marks the instance disposed.
        cancellationToken.Register(Dispose);
        c.Start();
        _watcher = c;
    }
    private static void SubscribeToLifetime(BackgroundTaskOwner lifetime, FileSystemChangeWatcher watcher)
    {
        // Status 0 restarts the watcher. For any other value, the unsigned check keeps only 1 and
        // 2, which pause it. For example, 3 gives 2 > 1 and is ignored, while 1 gives 0 and
        // pauses.
        lifetime.OnStatusChanged(((BackgroundTaskStatus arg) =>
        {
            if (arg != 0)
            {
                if ((uint)((int)arg - 1) > 1u)
                {
                    return;
                }
                watcher.Pause();
            }
            else
            {
                watcher.Start();
            }
        }));
    }
    private FileSystemChangeWatcher CreateWatcher(string directory, FileSystemSource source, BackgroundTaskOwner lifetime)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        // Watches names, size, last write and creation time across all subdirectories, so a single
        // save can raise several events.
        FileSystemChangeWatcher watcher = new FileSystemChangeWatcher(directory, null);
        watcher.SetNotifyFilter(NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime);
        watcher.SetIncludeSubdirectories(true);
        watcher.AddChangedHandler(delegate (object sender, FileSystemEventArgs e)
        {
            if (lifetime.IsCancelled())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            FileSystemChangeType kind = FileSystemChangeType.Modified;
            if (IsIgnored(kind, e.FullPath))
            {
                return;
            }
            // A path that yields no info by the time the event is handled is dropped without being
            // queued.
            FileSystemInfo fileSystemInfo = FileSystemInfoReader.Read(e.FullPath);
            if (fileSystemInfo == null)
            {
                return;
            }
            // Marks the backend active only on the idle-to-active transition, before the change is
            // recorded.
            if (_activity.IsIdle())
            {
                _activity.MarkActive();
            }
            _logger.LogDebug("Detected modified: {FullPath}", e.FullPath);
            // Each accepted change takes the next id from the shared table, so ids follow the
            // order in which the handlers reach this line.
            FileSystemChange change = FileSystemChange.ForModified(_changeIdSource.NextId(), source, FileIdentityType.eval_b, fileSystemInfo, null, null);
            // The change is queued before any listener sees it; a listener that throws stops the
            // remaining listeners but leaves the change in the queue.
            _changeQueue.Add(change);
            IFileSystemChangeListener[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        watcher.AddCreatedHandler(delegate (object sender, FileSystemEventArgs e)
        {
            if (lifetime.IsCancelled())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            FileSystemChangeType kind = FileSystemChangeType.Created;
            if (IsIgnored(kind, e.FullPath))
            {
                return;
            }
            FileSystemInfo fileSystemInfo = FileSystemInfoReader.Read(e.FullPath);
            if (fileSystemInfo == null)
            {
                return;
            }
            if (_activity.IsIdle())
            {
                _activity.MarkActive();
            }
            _logger.LogDebug("Detected create: {FullPath}", e.FullPath);
            FileSystemChange change = FileSystemChange.ForCreated(_changeIdSource.NextId(), source, FileIdentityType.eval_b, fileSystemInfo, null, null);
            _changeQueue.Add(change);
            IFileSystemChangeListener[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        // Deletions skip the info read, since the path may no longer exist, and build the change
        // from the path alone.
        watcher.AddDeletedHandler(delegate (object sender, FileSystemEventArgs e)
        {
            if (lifetime.IsCancelled())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            FileSystemChangeType kind = FileSystemChangeType.Deleted;
            if (IsIgnored(kind, e.FullPath))
            {
                return;
            }
            if (_activity.IsIdle())
            {
                _activity.MarkActive();
            }
            _logger.LogDebug("Detected create: {FullPath}", e.FullPath);
            FileSystemChange change = FileSystemChange.ForDeleted(_changeIdSource.NextId(), source, FileIdentityType.eval_b, e.FullPath, null, null, null);
            _changeQueue.Add(change);
            IFileSystemChangeListener[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        watcher.AddRenamedHandler(delegate (object sender, RenamedEventArgs e)
        {
            if (lifetime.IsCancelled())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            FileSystemChangeType kind = FileSystemChangeType.Renamed;
            // A rename is dropped only when both the old and the new path are ignored. Moving a
            // file into or out of an ignored area still produces a change.
            if (IsIgnored(kind, e.OldFullPath) && IsIgnored(kind, e.FullPath))
            {
                return;
            }
            // Unlike the other handlers, a read failure here is caught and logged rather than
            // thrown from the event handler.
            FileSystemInfo? fileSystemInfo = TryReadFileSystemInfo(e.FullPath);
            if (fileSystemInfo == null)
            {
                return;
            }
            if (_activity.IsIdle())
            {
                _activity.MarkActive();
            }
            _logger.LogDebug("Detected create: {FullPath}", e.FullPath);
            // The resolver receives both paths and returns the identity stored with the rename
            // record.
            FileIdentity renameKind = _renameResolver.ResolveRename(e.OldFullPath, e.FullPath);
            FileSystemChange change = FileSystemChange.ForRenamed(_changeIdSource.NextId(), source, renameKind, FileIdentityType.eval_b, e.OldFullPath, null, e.FullPath, fileSystemInfo, null, null);
            _changeQueue.Add(change);
            IFileSystemChangeListener[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        return watcher;
    }
    private bool IsIgnored(FileSystemChangeType kind, string path)
    {
        return _ignoreRules.IsIgnored(kind, path);
    }
    private bool IsIgnored(FileSystemChangeType kind, string path, FileSystemInfo fileSystemInfo)
    {
        return _ignoreRules.IsIgnored(kind, path, fileSystemInfo);
    }
    /// <summary>
    /// Every handler discards its event while this returns true; the value is taken directly from
    /// the gate's IsAllowed.
    /// </summary>
    private bool IsSuspended()
    {
        return _suspension.IsAllowed();
    }

    /// <summary>
    /// Returns null both when the reader returns null and when it throws, logging the exception in
    /// the second case.
    /// </summary>
    private FileSystemInfo? TryReadFileSystemInfo(string path)
    {
        try
        {
            return FileSystemInfoReader.Read(path);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error read FileSystemInfo for {Path}, {Message}", path, ex.Message);
            return null;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
    /// <summary>
    /// Only the disposing path does work, and the _disposed flag makes repeated calls, such as a
    /// second cancellation callback, do nothing. Events are turned off before the watcher is
    /// disposed, so no handler starts during teardown.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        if (_disposed)
        {
            return;
        }

        if (_watcher != null)
        {
            _watcher.SetEnableRaisingEvents(false);
            _watcher.Dispose();
        }
        _disposed = true;
    }
}
