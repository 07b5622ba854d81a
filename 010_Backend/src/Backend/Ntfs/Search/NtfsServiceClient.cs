using System.Linq;
using DordeTo;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>The NTFS volume service as the search sees it: the state (volumes indexed) of the volume provider
/// gh_eval_a2c; no volume until its start has listed them.</summary>
internal class NtfsServiceClient(gh_eval_a2c volumes)
{
    public NtfsServiceState State => new(volumes.GetUsnIndexes().Select(x => new NtfsVolumeState(x.eval_d)).ToArray());
}
