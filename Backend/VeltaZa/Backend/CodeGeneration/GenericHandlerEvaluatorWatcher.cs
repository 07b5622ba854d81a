using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Extensions.Caching.Memory;

namespace VeltaZa.Backend.CodeGeneration;

internal sealed class VddGenericHandlerEvaluatorWatcher : IDisposable
{
    public VddGenericHandlerEvaluatorWatcher(DirectoryInfo directory, string? filter) : this(directory.FullName, filter)
    {
    }

    public VddGenericHandlerEvaluatorWatcher(string path, string? filter)
    {
        ArgumentNullException.ThrowIfNull(path);

        if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException("path should not be empty", nameof(path));
        }

        _path = path;
        _filter = filter;

        Init(path, filter);
    }

    private void Init(string path, string? filter)
    {
        var _fullPath = path[^1] == Path.DirectorySeparatorChar
            ? path
            : PathBuilder.Append(PathBuilder.Normalize(PathBuilder.From(path)), Path.DirectorySeparatorChar);

        if (filter != null)
        {
            _watcher = new FileSystemWatcher(_fullPath, filter)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite
            };
        }
        else
        {
            _watcher = new FileSystemWatcher(_fullPath)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite
            };
        }

        _watcher.Created += OnCreated;
        _watcher.Changed += OnChanged;
        _watcher.Deleted += OnDeleted;
        _watcher.Renamed += OnRenamed;
        _watcher.Error += OnError;

        _enabled = true;
    }

    private static readonly MemoryCacheEntryOptions _cacheEntryOptions = new MemoryCacheEntryOptions()
        .SetSize(1)
        .SetSlidingExpiration(TimeSpan.FromSeconds(30))
        .SetAbsoluteExpiration(TimeSpan.FromMinutes(5));
    private readonly MemoryCache _memoryCache = new(new MemoryCacheOptions
    {
        SizeLimit = 3000
    });

    private readonly string _path;
    private string? _filter;

    private FileSystemWatcher? _watcher;

    private bool _enabled;
    private bool _stopped;
    private bool _disposed;

    [NonSerialized] private string? _displayName;

    /// <summary>
    /// Determines whether this event should or should not be raised:
    /// if the same path was already reported recently, it is ignored;
    /// otherwise the path is remembered and the event is raised.
    /// </summary>
    private bool ShouldRaiseEvent(FileSystemEventArgs e)
    {
        if (_memoryCache.TryGetValue(e.FullPath, out Entry? last) && DateTime.Now - last.Time < TimeSpan.FromSeconds(30))
        {
            return false;
        }

        _memoryCache.Set(e.FullPath, new Entry { Time = DateTime.Now }, _cacheEntryOptions);

        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void CheckDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    public void Dispose() => Dispose(true);

    private void Dispose(bool disposing)
    {
        if (_disposed) return;
        if (Volatile.Read(ref _disposed)) return;

        if (_watcher != null)
        {
            _watcher.Dispose();
            RefHelper.Clear(ref _watcher);
        }
        _memoryCache.Dispose();
        Volatile.Write(ref _disposed, true);
    }

    private class Entry
    {
        public DateTime Time;

        [NonSerialized] internal string? Key;
    }

    /// <summary>
    /// Indicates whether events are currently suppressed.
    /// </summary>
    public bool IsPaused => _stopped || _watcher == null || !_watcher.EnableRaisingEvents;

    /// <summary>
    /// Starts raising events.
    /// </summary>
    public void Start()
    {
        CheckDisposed();

        if (!_enabled)
        {
            Init(_path, _filter);
        }

        _watcher.EnableRaisingEvents = true;
        _stopped = false;
    }

    /// <summary>
    /// Stops raising events.
    /// </summary>
    public void Stop()
    {
        if (_watcher != null)
        {
            _watcher.EnableRaisingEvents = false;
        }

        _stopped = true;
    }

    /// <summary>
    /// Gets or sets the filter string used to determine what files are monitored in a directory.
    /// </summary>
    [DefaultValue("*.cs")]
    public string Filter
    {
        get
        {
            return _watcher.Filter;
        }
        set
        {
            _watcher.Filter = value;
        }
    }

    [DefaultValue(false)]
    public bool IncludeSubdirectories
    {
        get
        {
            return _watcher != null && _watcher.IncludeSubdirectories;
        }
        set
        {
            _watcher.IncludeSubdirectories = value;
        }
    }

    /// <summary>
    /// Gets or sets the size (in bytes) of the internal buffer.
    /// </summary>
    [DefaultValue(8192)]
    public int InternalBufferSize
    {
        get
        {
            return _watcher?.InternalBufferSize ?? 0;
        }
        set
        {
            _watcher.InternalBufferSize = value;
        }
    }

    /// <summary>
    /// Gets or sets the type of changes to watch for.
    /// </summary>
    [DefaultValue(NotifyFilters.LastWrite | NotifyFilters.FileName)]
    public NotifyFilters NotifyFilter
    {
        get
        {
            return _watcher.NotifyFilter;
        }
        set
        {
            _watcher.NotifyFilter = value;
        }
    }

    /// <summary>
    /// Enables or disables raising events.
    /// </summary>
    [DefaultValue(false)]
    public bool Enabled
    {
        get
        {
            return _watcher?.EnableRaisingEvents ?? false;
        }

        set
        {
            _watcher.EnableRaisingEvents = value;
        }
    }

    /// <summary>
    /// Occurs after any created, changed, deleted or renamed notification has been raised.
    /// </summary>
    public event FileSystemEventHandler? AnyEvent;

    /// <summary>
    /// Occurs when a file or directory in the watched directory is changed.
    /// </summary>
    public event FileSystemEventHandler? Changed;

    /// <summary>
    /// Occurs when a file or directory in the watched directory is created.
    /// </summary>
    public event FileSystemEventHandler? Created;

    /// <summary>
    /// Occurs when a file or directory in the watched directory is deleted.
    /// </summary>
    public event FileSystemEventHandler? Deleted;

    /// <summary>
    /// Occurs when the internal buffer overflows.
    /// </summary>
    public event ErrorEventHandler? Error;

    /// <summary>
    /// Occurs when a file or directory in the watched directory is renamed.
    /// </summary>
    public event RenamedEventHandler? Renamed;

    private void OnCreated(object sender, FileSystemEventArgs e)
    {
        if (!ShouldRaiseEvent(e))
        {
            return;
        }

        var handler = Created;
        if (handler != null)
        {
            handler(sender, e);
        }

        AnyEvent?.Invoke(this, e);
    }

    private void OnChanged(object sender, FileSystemEventArgs e)
    {
        if (IsPaused || !ShouldRaiseEvent(e))
        {
            return;
        }

        var handler = Changed;
        if (handler != null)
        {
            handler(sender, e);
        }

        AnyEvent?.Invoke(this, e);
    }

    private void OnDeleted(object sender, FileSystemEventArgs e)
    {
        if (IsPaused)
        {
            return;
        }

        var handler = Deleted;
        if (handler != null)
        {
            handler(sender, e);
        }

        AnyEvent?.Invoke(this, e);
    }

    private void OnError(object sender, ErrorEventArgs e)
    {
        if (IsPaused)
        {
            return;
        }

        ErrorEventHandler? handler = Error;
        if (handler == null)
        {
            return;
        }

        handler(sender, e);
    }

    private void OnRenamed(object sender, RenamedEventArgs e)
    {
        if (IsPaused)
        {
            return;
        }

        var handler = Renamed;
        if (handler != null)
        {
            handler(sender, e);
        }

        AnyEvent?.Invoke(this, e);
    }
}
