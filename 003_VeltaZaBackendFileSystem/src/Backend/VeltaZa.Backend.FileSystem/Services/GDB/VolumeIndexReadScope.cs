using System;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A read of a volume index over the option's range of record numbers: the node resolver over a handle of the index
/// version (and the version's files), released when the read is disposed.
/// </summary>
internal sealed class VolumeIndexReadScope : IDisposable
{
    public readonly VolumeIndexReadOptions eval_a;

    public readonly VolumeIndexNodeResolver eval_b;

    public readonly VolumeIndexFiles c;

    public VolumeIndexReadScope(VolumeIndexReadOptions option, VolumeInfo volume, ReferenceCountedHandle<VolumeIndexFiles> handle)
    {
        eval_a = option;
        eval_b = new VolumeIndexNodeResolver(volume, handle);
        c = handle.eval_a;
    }

    public void Dispose() => eval_b.Dispose();
}
