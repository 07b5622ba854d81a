/// <summary>
/// The api/Search/MoreSimilarPrivate request: the file (its path) whose like is looked for, and how many to answer.
/// </summary>
internal class MoreSimilarDto
{
    public string FilePath { get; set; }

    public int TakeCount { get; set; }
}
