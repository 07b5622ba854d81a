/// <summary>
/// A file the api/Search/SearchTree query matched (the self-test suites read its Id and FullPath).
/// </summary>
internal class SearchTreeResultItem
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string FullPath { get; set; }

    public float Score { get; set; }
}
