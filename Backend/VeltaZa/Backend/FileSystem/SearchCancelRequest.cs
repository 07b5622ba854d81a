namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The search to cancel, by the id its request gave.
/// </summary>
public class SearchCancelRequest
{
    public string? SearchId { get; set; }
}
