namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The outcome of a component install or update.
/// </summary>
public class ComponentInstallResult
{
    public string? Component { get; set; }

    public bool Installed { get; set; }

    public string? Message { get; set; }
}
