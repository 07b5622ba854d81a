/*
 * Store state made of an immutable volume list, empty by default, plus an accessor that returns
 * it.
 */
using System.Collections.Immutable;

namespace VeltaZa.Backend.FileSystem;

internal record VolumeState
{
    public ImmutableArray<Volume> Volumes { get; init; } = ImmutableArray<Volume>.Empty;

    public ImmutableArray<Volume> Volumes_Items() => Volumes;
}
