namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Index 时使用的选项 of a source: how deep the text is analyzed and how much index space is used
///     (the numbers of the index's analyze level and space preference).
/// </summary>
internal class IndexingContext
{
    public int AnalyzeLevel { get; set; }

    public int SpacePrefer { get; set; }
}
