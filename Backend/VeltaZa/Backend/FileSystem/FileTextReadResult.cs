namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The text the file text reader read from a file (null when the file has none).
/// </summary>
internal class FileTextReadResult
{
    public FileTextReadResult(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
