using System.ComponentModel.DataAnnotations;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Settings of a single image-recognition model.
/// </summary>
internal class ImageRecognitionModelOptions
{
    /// <summary>
    /// The compiler demands Path at creation; validation also rejects null or empty values.
    /// </summary>
    [Required]
    public required string Path { get; set; }

    public string? Type { get; set; }

    public float? Threshold { get; set; }
}
