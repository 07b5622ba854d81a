namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// How a search request will be served: the request as it will run, the options changed on the way, and when an option
/// asked for is unavailable, the issue and a hint to update the component.
/// </summary>
public class SearchCallStateDto
{
    public SearchRequestInput? Input { get; set; }

    public string[] Changes { get; set; } = [];

    public string? IssueCode { get; set; }

    public string? Hint { get; set; }
}
