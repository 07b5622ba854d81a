/*
 * Immutable record naming a predictor model with its extension, display texts, description and
 * help link, compared by value.
 */
namespace VeltaZa.AI.Predictor
{
    internal sealed record PredictorModelDefinition(
        string ExtensionName,
        string ExtensionDisplayName,
        string Name,
        string DisplayName,
        string Description,
        string HelpLink);
}
