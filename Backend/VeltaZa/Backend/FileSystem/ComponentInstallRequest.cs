namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A search component to install or update (e.g. Ocr).
/// </summary>
public class ComponentInstallRequest
{
    public string? Component { get; set; }
}
