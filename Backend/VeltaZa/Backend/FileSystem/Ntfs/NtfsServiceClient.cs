using System.Linq;
using DordeTo;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>The NTFS volume service as the search sees it: the state (volumes indexed) of the volume provider
/// VolumeProvider; no volume until its start has listed them.</summary>
internal class NtfsServiceClient(VolumeProvider volumes)
{
    public NtfsServiceState State => new(volumes.GetUsnIndexes().Select(x => new NtfsVolumeState(x.Volume)).ToArray());
}
