namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The text the file text reader read from a file (null when the file has none).
/// </summary>
internal class FileTextReadResult
{
    public FileTextReadResult(string text)
    {
        eval_c = text;
    }

    public string eval_c { get; }
}
