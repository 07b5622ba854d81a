/// <summary>
/// A child list request (<c>IFolderAppService</c>): the folder's path and the page asked for.
/// </summary>
internal class FolderChildrenRequest
{
    public string eval_l { get; set; }

    public PageRequest PageRequest { get; set; } = new PageRequest();
}
