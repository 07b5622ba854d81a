using System;
using System.Threading.Tasks;

namespace Priravio.Ddd.Repositories;

/// <summary>
/// Stores setting records, each under the module and feature its <c>[GhEvalComponent]</c> names.
/// </summary>
internal interface ISettingRepository
{
    /// <summary>The stored setting of type <typeparamref name="T"/>, or a new (default) one when none is stored.</summary>
    T Get<T>() where T : class, new();

    /// <summary>Stores <paramref name="setting"/> in place of the one stored before.</summary>
    Task SetAsync<T>(T setting) where T : class, new();

    /// <summary>Calls <paramref name="handler"/> each time a setting of type <typeparamref name="T"/> is stored, until disposed.</summary>
    IDisposable Subscribe<T>(Action<VeltaZa.Backend.AI.SettingChange<T>> handler) where T : class, new();
}
