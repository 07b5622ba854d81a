/// <summary>
/// A search source: a folder the program indexes.
/// </summary>
public class SearchSourceDto
{
    public string Id { get; set; }

    public string Path { get; set; }
}
