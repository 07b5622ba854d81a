/// <summary>
/// Process-wide nullable flag, set true by PdbFileCleaner's no-.pdb branch.
/// </summary>
class PdbPurgeState
{
    static bool? _hasPurge;
    public static bool? _HasPured
    {
        get => _hasPurge;
        set => _hasPurge = value;
    }
}
