namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// The text blocks found in one file.
/// </summary>
internal class TextBlockGroupDto
{
    public List<TextBlockDto> Blocks { get; set; } = [];
}
