using System.Text.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.FileSystem.Store;

/// <summary>
/// The states kept as JSON files in &lt;data directory&gt;/Store (the folder <see cref="FileSystemStoreStartupTask"/> makes at
/// start), one file a state type.
/// </summary>
internal class FileSystemStore : IFileSystemStore
{
    private readonly SemaphoreSlim _lock = new(1, 1);
    private readonly ILogger<FileSystemStore> _logger;

    public FileSystemStore(IOptions<StartupOption> startupOption, ILogger<FileSystemStore> logger)
    {
        Directory = Path.Combine(startupOption.Value.DataDirectory, "Store");
        _logger = logger;
    }

    public string Directory { get; }

    public async Task InitializeStateAsync<TState>(string identity, Type initializer) where TState : class, new()
    {
        var path = Path.Combine(Directory, typeof(TState).FullName + ".json");
        await _lock.WaitAsync();
        try
        {
            if (File.Exists(path))
            {
                return;
            }

            await File.WriteAllTextAsync(path, JsonSerializer.Serialize(new TState()));
            _logger.LogInformation("Store state {StateType} created by {Initializer} for instance {Identity}: {Path}",
                typeof(TState).FullName, initializer.FullName, identity, path);
        }
        finally
        {
            _lock.Release();
        }
    }
}
