namespace VeltaZa.Backend.Application.Ref.FileSystem;

/// <summary>One condition of a file search query: its text, and whether it is matched by meaning (semantic).</summary>
internal class FileSearchCondition
{
    public string? Text { get; set; }

    public bool IsSemantic { get; set; }
}
