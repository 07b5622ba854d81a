/// <summary>
/// A folder move (<c>IFolderAppService.ChangeDirectoryAsync</c>): the folder's former path and the path it has now.
/// </summary>
internal class FolderMoveInput
{
    public string From { get; set; }

    public string To { get; set; }
}
