namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// What a file search looks at (gh_eval_ka).
/// </summary>
internal enum SearchScope
{
    All = 0,
    Files = 1,
    Folders = 2
}
