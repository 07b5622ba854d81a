namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// A file's text: left out above <see cref="SkipGreaterThan"/> characters, cut at <see cref="TruncateGreaterThan"/>.
/// </summary>
internal class TextFilter
{
    public int? SkipGreaterThan { get; set; }

    public int? TruncateGreaterThan { get; set; }
}
