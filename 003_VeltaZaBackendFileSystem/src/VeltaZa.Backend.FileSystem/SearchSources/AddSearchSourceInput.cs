namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The folder to add as a search source.
/// </summary>
public class AddSearchSourceInput
{
    public string Path { get; set; }
}
