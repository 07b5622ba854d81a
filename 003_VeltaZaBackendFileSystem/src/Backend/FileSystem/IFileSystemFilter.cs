/// <summary>
/// The ignore/filter rules of the file system (<c>IFileSystemFilter</c>): whether a file or folder is taken in or left out.
/// The filter rule store <see cref="gh_eval_a3d"/> implements it; the watcher's ignore check (<c>gh_eval_a32</c>) asks it.
/// </summary>
internal interface IFileSystemFilter
{
    FilterResult a(in FilterEntry entry);

    FilterResult nk(string path);
}
