/// <summary>
/// A folder move (<c>gh_eval_a0o.ChangeDirectoryAsync</c>): the folder's former path and the path it has now.
/// </summary>
internal class gh_eval_a0v
{
    public string From { get; set; }

    public string To { get; set; }
}
