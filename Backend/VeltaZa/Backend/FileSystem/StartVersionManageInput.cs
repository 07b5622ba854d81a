namespace VeltaZa.Backend.FileSystem;

public class StartVersionManageInput
{
    /// <summary>A file whose versions are looked for in its folder.</summary>
    public string Path { get; set; }
}
