using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    private readonly List<(Type Type, Delegate Handler)> _handlers = new();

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
        var old = Get<T>();
        Action<SettingChange<T>>[] handlers;
        lock (_locker)
        {
            Directory.CreateDirectory(_directory);
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, json);
            File.Move(temporary, path, true);
            handlers = _handlers.Where(item => item.Type == typeof(T)).Select(item => (Action<SettingChange<T>>)item.Handler).ToArray();
        }

        var change = new SettingChange<T>(old, setting);
        foreach (var handler in handlers)
        {
            handler(change);
        }

        return Task.CompletedTask;
    }

    public IDisposable Subscribe<T>(Action<SettingChange<T>> handler) where T : class, new()
    {
        ArgumentNullException.ThrowIfNull(handler);
        var item = (typeof(T), (Delegate)handler);
        lock (_locker)
        {
            _handlers.Add(item);
        }

        return new Subscription(() =>
        {
            lock (_locker)
            {
                _handlers.Remove(item);
            }
        });
    }

    private sealed class Subscription(Action dispose) : IDisposable
    {
        private Action? _dispose = dispose;

        public void Dispose()
        {
            Interlocked.Exchange(ref _dispose, null)?.Invoke();
        }
    }

    private string GetPath(Type settingType)
    {
        var component = settingType.GetCustomAttribute<GhEvalComponentAttribute>()
            ?? throw new InvalidOperationException($"The setting {settingType.FullName} names no [GhEvalComponent] to be stored under.");
        return Path.Combine(_directory, $"{component.Module}.{component.Feature}.json");
    }
}
