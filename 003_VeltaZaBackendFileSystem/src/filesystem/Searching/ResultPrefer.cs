namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// What a search prefers in its results (gh_eval_kc).
/// </summary>
internal enum ResultPrefer : byte
{
    Precision = 0
}
