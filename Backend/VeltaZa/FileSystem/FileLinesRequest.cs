namespace VeltaZa.FileSystem;

/// <summary>
/// Asks for lines of a file's text (FileLinesRequest): the file's path, the first line wanted (from 0) and how many lines
/// (all the rest when 0 or less).
/// </summary>
internal class FileLinesRequest
{
    public string Path { get; set; }

    public int Start { get; set; }

    public int Count { get; set; }
}
