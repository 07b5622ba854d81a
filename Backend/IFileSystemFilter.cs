/// <summary>
/// The ignore/filter rules of the file system (<c>IFileSystemFilter</c>): whether a file or folder is taken in or left out.
/// The filter rule store <see cref="FileSystemFilterStore"/> implements it; the watcher's ignore check (<c>FileSystemChangeIgnoreRules</c>) asks it.
/// </summary>
internal interface IFileSystemFilter
{
    FilterResult a(in FilterEntry entry);

    FilterResult Evaluate(string path);
}
