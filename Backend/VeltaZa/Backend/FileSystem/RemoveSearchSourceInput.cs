namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Which search source to remove: its id.
/// </summary>
public class RemoveSearchSourceInput
{
    public string Id { get; set; }
}
