using VeltaZa.Backend.AppService.DependencyInjection;

namespace VeltaZa.Backend.FileSystem.Store;

/// <summary>
/// The start's task of the file system store: makes its folder, before the tasks that depend on it initialize their states.
/// </summary>
internal class FileSystemStoreStartupTask : IStartupTask
{
    private readonly FileSystemStore _store;

    public FileSystemStoreStartupTask(FileSystemStore store)
    {
        _store = store;
    }

    public Task ExecuteAsync(IStartupContext context)
    {
        System.IO.Directory.CreateDirectory(_store.Directory);
        return Task.CompletedTask;
    }
}
