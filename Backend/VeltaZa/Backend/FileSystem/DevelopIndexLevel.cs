namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The analyze level an ignore rule (<see cref="FileSystemIgnore.AnalyzeLevel"/>) applies to; the table keeps no level
/// and no caller names one.
/// </summary>
internal enum DevelopIndexLevel
{
}
