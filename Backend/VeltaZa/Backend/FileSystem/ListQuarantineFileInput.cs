namespace VeltaZa.Backend.FileSystem;

public class ListQuarantineFileInput
{
    /// <summary>Part of the original path (any case); empty: all files.</summary>
    public string? Keyword { get; set; }
}
