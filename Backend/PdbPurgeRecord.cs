/// <summary>
/// Nullable flag that PdbFileCleaner stores as JSON in its check file.
/// </summary>
class PdbPurgeRecord
{
    bool? _hasPurge;
    public bool? HasPured
    {
        get => _hasPurge;
        set => _hasPurge = value;
    }
}
