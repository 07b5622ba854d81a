/// <summary>
/// A search source: a folder the program indexes.
/// </summary>
internal class SearchSourceDto
{
    public string Id { get; set; }

    public string Path { get; set; }
}
