/// <summary>
/// Carries an optional version string, an enabled flag and a last-updated timestamp for editing.
/// </summary>
internal class VersionEditModel
{
    public DateTime UpdatedAt { get; set; }

    public bool IsEnabled { get; set; }

    public string? Version { get; set; }
}
