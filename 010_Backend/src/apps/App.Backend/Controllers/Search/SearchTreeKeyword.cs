/// <summary>
/// A keyword leaf of a search tree (SearchTreeQueries of Engine2 reads its Text and SearchMode).
/// </summary>
internal class SearchTreeKeyword
{
    public string Text { get; set; }

    public gh_eval_jv SearchMode { get; set; }
}
