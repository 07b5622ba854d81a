namespace VeltaZa;

/// <summary>
/// A file or folder as a search result names it (gh_eval_ol).
/// </summary>
internal interface IFileItem
{
    string Name { get; }

    string Extension { get; }

    string Directory { get; }

    gh_eval_ok FileType { get; }
}
