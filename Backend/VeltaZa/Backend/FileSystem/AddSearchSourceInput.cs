namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The folder to add as a search source, and how its files are read.
/// </summary>
public class AddSearchSourceInput
{
    public string Path { get; set; }

    /// <summary>
    /// How the source's files are read, e.g. its images tagged (ImageRecognition: Enabled, Threshold, ModelTypes), its pictures'
    /// faces found (FaceRecognition: Enabled, DetectionThreshold, ModelTypes).
    /// </summary>
    [System.Text.Json.Serialization.JsonInclude]
    internal DocumentConfiguration ContentResolveOptions { get; set; }

    /// <summary>The extensions its files are taken with or left out by (IncludeExtensions, ExcludeExtensions).</summary>
    [System.Text.Json.Serialization.JsonInclude]
    internal Domain.Filter CustomFileFilter { get; set; }

    /// <summary>Its own ignore rules (as api/app/file-system-ignore takes them: expression, filterType, filterFlags).</summary>
    [System.Text.Json.Serialization.JsonInclude]
    internal CustomFilterModel[] CustomFilters { get; set; }

    /// <summary>Its file size and text length limits (fileSizeFilter.skipGreaterThan bytes, 100 MB when not given).</summary>
    [System.Text.Json.Serialization.JsonInclude]
    internal Domain.FilterLimits Limits { get; set; }
}
