namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Which search source to get: its id.
/// </summary>
public class GetSearchSourceInput
{
    public string Id { get; set; }
}
