namespace VeltaZa.Backend.AI.FaceRecognition;

/// <summary>
/// A face model: the extension that provides it and its model type (the model's name in the extension).
/// </summary>
public class FaceModelDefinitionDto
{
    public string Extension { get; set; } = string.Empty;

    public string ModelType { get; set; } = string.Empty;

    public string? DisplayName { get; set; }

    public string? Description { get; set; }

    public string? HelpLink { get; set; }
}
