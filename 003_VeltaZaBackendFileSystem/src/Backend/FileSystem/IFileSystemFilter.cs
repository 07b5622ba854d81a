/// <summary>
/// The ignore/filter rules of the file system (<c>gh_eval_a21</c>): whether a file or folder is taken in or left out.
/// The filter rule store <see cref="gh_eval_a3d"/> implements it; the watcher's ignore check (<c>gh_eval_a32</c>) asks it.
/// </summary>
internal interface IFileSystemFilter
{
    gh_eval_a23 a(in gh_eval_a26 entry);

    gh_eval_a23 nk(string path);
}
