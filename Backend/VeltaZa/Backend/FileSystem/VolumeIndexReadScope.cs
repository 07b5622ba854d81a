using System;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A read of a volume index over the option's range of record numbers: the node resolver over a handle of the index
/// version (and the version's files), released when the read is disposed.
/// </summary>
internal sealed class VolumeIndexReadScope : IDisposable
{
    public readonly VolumeIndexReadOptions Options;

    public readonly VolumeIndexNodeResolver Resolver;

    public readonly VolumeIndexFiles Files;

    public VolumeIndexReadScope(VolumeIndexReadOptions option, VolumeInfo volume, ReferenceCountedHandle<VolumeIndexFiles> handle)
    {
        Options = option;
        Resolver = new VolumeIndexNodeResolver(volume, handle);
        Files = handle.Value;
    }

    public void Dispose() => Resolver.Dispose();
}
