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

namespace VeltaZa.Backend.FileSystem;

class gh_eval_a4l :
    IDisposable
{
    private readonly gh_eval_a32 _ignoreRules;
    private readonly ILogger _logger;
    private readonly gh_eval_a4r[] _listeners;
    private gh_eval_an _watcher;
    private readonly gh_eval_a39 _changeQueue;
    private readonly gh_eval_qc _activity;
    private readonly gh_eval_a1e _suspension;
    private readonly gh_eval_a31 _changeIdSource;
    private readonly gh_eval_a0m _renameResolver;
    private bool _disposed;

    public gh_eval_a4l(
        gh_eval_a32 ignoreRules,
        ILogger logger,
        IEnumerable<gh_eval_a4r> listeners,
        gh_eval_qc activity,
        gh_eval_a39 changeQueue,
        gh_eval_a1e suspension,
        gh_eval_a31 changeIdSource,
        gh_eval_a0m renameResolver)
    {
        _ignoreRules = ignoreRules;
        _logger = logger;
        gh_eval_a4r[]? listenerArray;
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
    public void b(string directory, gh_eval_axl source, gh_eval_be0 lifetime)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        if (!Directory.Exists(directory))
        {
            _logger.LogWarning("ChangeWatchDirectoryNotExists {Directory}", (object)directory);
            Task.Factory.StartNew(async delegate
            {
                while (!Directory.Exists(directory) && !lifetime.eval_o9())
                {
                    await Task.Delay(TimeSpan.FromSeconds(30.0));
                }
                _logger.LogInformation("ChangeWatchDirectoryNotExists {Directory} -> Directory loaded", (object)directory);
                gh_eval_an watcher = CreateWatcher(directory, source, lifetime);
                SubscribeToLifetime(lifetime, watcher);
                _watcher = watcher;
                watcher.r();
                CancellationToken cancellationFlag = lifetime.eval_ae();
                cancellationFlag.Register(Dispose);
            });
            return;
        }
        try
        {
            new DirectoryInfo(directory).EnumerateFileSystemInfos();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "ChangeWatchStart -> ErrorEnumerateFileSystemInfos, {Directory}", (object)directory);
            throw;
        }
        _logger.LogInformation("ChangeWatchStart {Directory}", (object)directory);
        gh_eval_an c = CreateWatcher(directory, source, lifetime);
        SubscribeToLifetime(lifetime, c);
        CancellationToken cancellationToken = lifetime.eval_ae();
        cancellationToken.Register(Dispose);
        c.r();
        _watcher = c;
    }
    private static void SubscribeToLifetime(gh_eval_be0 lifetime, gh_eval_an watcher)
    {
        lifetime.eval_d(((gh_eval_be3 arg) =>
        {
            if (arg != (gh_eval_be3)0)
            {
                if ((uint)((int)arg - 1) > 1u)
                {
                    return;
                }
                watcher.q();
            }
            else
            {
                watcher.r();
            }
        }));
    }
    private gh_eval_an CreateWatcher(string directory, gh_eval_axl source, gh_eval_be0 lifetime)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        gh_eval_an watcher = new gh_eval_an(directory, null);
        watcher.eval_j(NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime);
        watcher.eval_l(true);
        watcher.eval_p(delegate (object sender, FileSystemEventArgs e)
        {
            if (lifetime.eval_o9())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            gh_eval_a4j kind = gh_eval_a4j.Modified;
            if (IsIgnored(kind, e.FullPath))
            {
                return;
            }
            FileSystemInfo fileSystemInfo = gh_eval_oe.eval_b(e.FullPath);
            if (fileSystemInfo == null)
            {
                return;
            }
            if (_activity.eval_lt())
            {
                _activity.lv();
            }
            _logger.LogDebug("Detected modified: {FullPath}", (object)e.FullPath);
            gh_eval_a3n change = gh_eval_a3n.ForModified(_changeIdSource.b(), source, gh_eval_a3t.eval_b, fileSystemInfo, null, null);
            _changeQueue.a(change);
            gh_eval_a4r[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        watcher.eval_n(delegate (object sender, FileSystemEventArgs e)
        {
            if (lifetime.eval_o9())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            gh_eval_a4j kind = gh_eval_a4j.Created;
            if (IsIgnored(kind, e.FullPath))
            {
                return;
            }
            FileSystemInfo fileSystemInfo = gh_eval_oe.eval_b(e.FullPath);
            if (fileSystemInfo == null)
            {
                return;
            }
            if (_activity.eval_lt())
            {
                _activity.lv();
            }
            _logger.LogDebug("Detected create: {FullPath}", (object)e.FullPath);
            gh_eval_a3n change = gh_eval_a3n.ForCreated(_changeIdSource.b(), source, gh_eval_a3t.eval_b, fileSystemInfo, null, null);
            _changeQueue.a(change);
            gh_eval_a4r[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        watcher.eval_l(delegate (object sender, FileSystemEventArgs e)
        {
            if (lifetime.eval_o9())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            gh_eval_a4j kind = gh_eval_a4j.Deleted;
            if (IsIgnored(kind, e.FullPath))
            {
                return;
            }
            if (_activity.eval_lt())
            {
                _activity.lv();
            }
            _logger.LogDebug("Detected create: {FullPath}", (object)e.FullPath);
            gh_eval_a3n change = gh_eval_a3n.ForDeleted(_changeIdSource.b(), source, gh_eval_a3t.eval_b, e.FullPath, (IFileSystemIndexData?)null, null, null);
            _changeQueue.a(change);
            gh_eval_a4r[] listeners = _listeners;
            if (listeners != null && listeners.Length > 0)
            {
                for (int i = 0; i < _listeners.Length; i++)
                {
                    _listeners[i].lx(change);
                }
            }
        });
        watcher.eval_l(delegate (object sender, RenamedEventArgs e)
        {
            if (lifetime.eval_o9())
            {
                return;
            }
            if (IsSuspended())
            {
                return;
            }
            gh_eval_a4j kind = gh_eval_a4j.Renamed;
            if (IsIgnored(kind, e.OldFullPath) && IsIgnored(kind, e.FullPath))
            {
                return;
            }
            FileSystemInfo? fileSystemInfo = TryReadFileSystemInfo(e.FullPath);
            if (fileSystemInfo == null)
            {
                return;
            }
            if (_activity.eval_lt())
            {
                _activity.lv();
            }
            _logger.LogDebug("Detected create: {FullPath}", (object)e.FullPath);
            gh_eval_ayf renameKind = _renameResolver.eval_a(e.OldFullPath, e.FullPath);
            gh_eval_a3n change = gh_eval_a3n.ForRenamed(_changeIdSource.b(), source, renameKind, gh_eval_a3t.eval_b, e.OldFullPath, (IFileSystemIndexData?)null, e.FullPath, fileSystemInfo, null, null);
            _changeQueue.a(change);
            gh_eval_a4r[] listeners = _listeners;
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
    private bool IsIgnored(gh_eval_a4j kind, string path)
    {
        return _ignoreRules.eval_c(kind, path);
    }
    private bool IsIgnored(gh_eval_a4j kind, string path, FileSystemInfo fileSystemInfo)
    {
        return _ignoreRules.eval_a(kind, path, fileSystemInfo);
    }
    private bool IsSuspended()
    {
        return _suspension.IsAllowed();
    }

    private FileSystemInfo? TryReadFileSystemInfo(string path)
    {
        try
        {
            return gh_eval_oe.eval_b(path);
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
            _watcher.eval_m(false);
            _watcher.Dispose();
        }
        _disposed = true;
    }
}
