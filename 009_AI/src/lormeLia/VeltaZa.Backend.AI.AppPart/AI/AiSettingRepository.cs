using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Core;

namespace VeltaZa.Backend.AI;

/// <summary>
/// Keeps each setting record as a JSON file in the profile's settings folder, named by the module and feature of its
/// <see cref="GhEvalComponentAttribute"/> (the AI setting: <c>AI.Default.json</c>).
/// </summary>
internal class AiSettingRepository : IAiSettingRepository
{
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

    private readonly string _directory;
    private readonly Lock _locker = new();

    public AiSettingRepository(string directory)
    {
        _directory = directory;
    }

    public T Get<T>() where T : class, new()
    {
        var path = GetPath(typeof(T));
        lock (_locker)
        {
            if (!File.Exists(path))
            {
                return new T();
            }

            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), JsonOptions) ?? new T();
        }
    }

    public Task SetAsync<T>(T setting) where T : class, new()
    {
        ArgumentNullException.ThrowIfNull(setting);
        var path = GetPath(typeof(T));
        var json = JsonSerializer.Serialize(setting, JsonOptions);
        lock (_locker)
        {
            Directory.CreateDirectory(_directory);
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, json);
            File.Move(temporary, path, true);
        }

        return Task.CompletedTask;
    }

    private string GetPath(Type settingType)
    {
        var component = settingType.GetCustomAttribute<GhEvalComponentAttribute>()
            ?? throw new InvalidOperationException($"The setting {settingType.FullName} names no [GhEvalComponent] to be stored under.");
        return Path.Combine(_directory, $"{component.Module}.{component.Feature}.json");
    }
}
