namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// Consecutive text spans of a file.
/// </summary>
internal class TextBlockDto
{
    public TextSpanDto[] Spans { get; set; } = [];
}
