namespace VeltaZa;

/// <summary>
/// A file a search result can be made of (gh_eval_om).
/// </summary>
internal interface IFileModel : gh_eval_ol
{
    /// <summary>The file's size in bytes (WeightEstimator weighs a file by it).</summary>
    long Size { get; }
}
