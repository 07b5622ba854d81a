using System;
using System.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The file system watcher of one source's folder (<c>FileSystemChangeWatcher</c>), over <see cref="FileSystemWatcher"/> (inotify on
/// Linux, ReadDirectoryChangesW on Windows). <see cref="SourceFolderWatcher"/> sets it up: filters, sub-folders, the handlers of
/// changed/created/deleted/renamed; <see cref="Start"/> starts (or resumes) raising events, <see cref="Pause"/> pauses them.
/// </summary>
internal sealed class FileSystemChangeWatcher : IDisposable
{
    private readonly FileSystemWatcher _watcher;

    public FileSystemChangeWatcher(string directory, string? filter)
    {
        _watcher = string.IsNullOrEmpty(filter) ? new FileSystemWatcher(directory) : new FileSystemWatcher(directory, filter);
    }

    /// <summary>The kinds of change to report.</summary>
    public void SetNotifyFilter(NotifyFilters filters) => _watcher.NotifyFilter = filters;

    /// <summary>Whether the sub-folders are watched too.</summary>
    public void SetIncludeSubdirectories(bool includeSubdirectories) => _watcher.IncludeSubdirectories = includeSubdirectories;

    /// <summary>Whether events are raised.</summary>
    public void SetEnableRaisingEvents(bool enableRaisingEvents) => _watcher.EnableRaisingEvents = enableRaisingEvents;

    /// <summary>The handler of changed files and folders.</summary>
    public void AddChangedHandler(FileSystemEventHandler handler) => _watcher.Changed += handler;

    /// <summary>The handler of created files and folders.</summary>
    public void AddCreatedHandler(FileSystemEventHandler handler) => _watcher.Created += handler;

    /// <summary>The handler of deleted files and folders.</summary>
    public void AddDeletedHandler(FileSystemEventHandler handler) => _watcher.Deleted += handler;

    /// <summary>The handler of renamed (or moved within the folder) files and folders.</summary>
    public void AddRenamedHandler(RenamedEventHandler handler) => _watcher.Renamed += handler;

    /// <summary>Starts or resumes raising events.</summary>
    public void Start() => _watcher.EnableRaisingEvents = true;

    /// <summary>Pauses raising events.</summary>
    public void Pause() => _watcher.EnableRaisingEvents = false;

    public void Dispose() => _watcher.Dispose();
}
