namespace VeltaZa.Backend.FileSystem;

public class SelectCurrentFileInput
{
    /// <summary>The version to keep as the current file; its other versions go to the quarantine.</summary>
    public string Path { get; set; }
}
