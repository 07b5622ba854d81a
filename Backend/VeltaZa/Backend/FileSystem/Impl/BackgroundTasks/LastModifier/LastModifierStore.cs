/*
 * Shared last-modifier state mapping volume names to their state, with single-entry lookup.
 */
using NHibernate;
using System.Collections.Immutable;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// 最后修改状态
/// </summary>
class LastModifierStore : AbstractRedisStore<LastModifierInfo>
{
    public LastModifierStore() : base(new LastModifierInfo(), StoreScope.Shared)
    {
    }

    /// <summary>
    /// Returns null if the state, its map or the key is missing; the == true check turns a null
    /// result into false.
    /// </summary>
    public LastModifierVolumeState? GetVolume(string folder)
        => State?.Values?.TryGetValue(folder, out var val) == true ? val : null;

    public LastModifierVolumeState? GetVolumeState(string volume) => GetVolume(volume);
}
