namespace VeltaZa.AI;

/// <summary>
/// A model of an installed predictor extension: the extension, the model's name, display name, description and help link.
/// </summary>
internal sealed record PredictorInfo(
    string ExtensionName,
    string ExtensionDisplayName,
    string Name,
    string DisplayName,
    string Description,
    string? HelpLink);
