namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>One indexed volume: its name (its root, e.g. <c>C:\</c>) and the volume.</summary>
internal record NtfsVolumeState(gh_eval_oi Item)
{
    public string Name => Item.Name;
}
