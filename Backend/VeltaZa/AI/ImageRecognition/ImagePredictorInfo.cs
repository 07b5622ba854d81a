/*
 * Carries descriptive text for one image-tag predictor and the extension that provides it, filled
 * by the constructor and writable afterwards.
 */
namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Describes an available image-tag predictor.
/// </summary>
internal class ImagePredictorInfo
{
    public string ExtensionName { get; set; }

    public ImagePredictorInfo(
        string extensionName,
        string extensionDisplayName,
        string name,
        string displayName,
        string description,
        string? helpLink = null)
    {
        ExtensionName = extensionName;
        ExtensionDisplayName = extensionDisplayName;
        Name = name;
        DisplayName = displayName;
        Description = description;
        // HelpLink is the only optional value; callers that omit it leave it null.
        HelpLink = helpLink;
    }

    public string ExtensionDisplayName { get; set; }

    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    public string? HelpLink { get; set; }
}
