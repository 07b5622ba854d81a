namespace VeltaZa;

/// <summary>
/// An item with a full path (gh_eval_oq).
/// </summary>
internal interface IFilePath
{
    string Path { get; }
}
