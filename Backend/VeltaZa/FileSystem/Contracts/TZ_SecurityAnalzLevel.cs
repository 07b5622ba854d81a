namespace VeltaZa.FileSystem.Contracts;

/// <summary>The analyze level of a source (its IndexingOptions.AnalyzeLevel).</summary>
public enum TZ_SecurityAnalzLevel
{
    None = 0
}
