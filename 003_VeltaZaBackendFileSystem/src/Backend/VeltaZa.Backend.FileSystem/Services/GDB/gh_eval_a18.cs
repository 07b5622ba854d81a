using System;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A read of a volume index over the option's range of record numbers: the node resolver over a handle of the index
/// version (and the version's files), released when the read is disposed.
/// </summary>
internal sealed class gh_eval_a18 : IDisposable
{
    public readonly gh_eval_a19 eval_a;

    public readonly gh_eval_a13 eval_b;

    public readonly gh_eval_azb c;

    public gh_eval_a18(gh_eval_a19 option, VolumeInfo volume, gh_eval_bk<gh_eval_azb> handle)
    {
        eval_a = option;
        eval_b = new gh_eval_a13(volume, handle);
        c = handle.eval_a;
    }

    public void Dispose() => eval_b.Dispose();
}
