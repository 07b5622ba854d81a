using VeltaZa.Backend.FileSystem.Services;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace DordeTo;

/// <summary>The volume provider as the USN search (010 NtfsFileSearchAppService: VolumeProvider) calls it.</summary>
internal partial class VolumeProvider
{
    public UsnIndex? GetUsnIndex(VolumeInfo volume)
    {
        return FindIndex(volume);
    }

    /// <summary>The volumes' indexes; none before the start (eval_bn) has listed the volumes.</summary>
    public UsnIndex[] GetUsnIndexes()
    {
        return _snapshot is null ? [] : GetIndexes();
    }
}
