using System.Collections.Immutable;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;

/// <summary>
/// The state of the last-modifier store: each volume's last state, by volume name.
/// </summary>
class LastModifierInfo
{
    public ImmutableDictionary<string, LastModifierVolumeState> Values { get; init; } = ImmutableDictionary<string, LastModifierVolumeState>.Empty;
}
