namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// What a search prefers in its results (ResultPrefer).
/// </summary>
internal enum ResultPrefer : byte
{
    Precision = 0,

    /// <summary>No preference: the default of a search context (SearchContextOptions).</summary>
    eval_f = 1
}
