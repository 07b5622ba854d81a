namespace VeltaZa.AI.Semantic.Tagging.Projection;

/// <summary>
/// One tag of an image tagging model as the tag list shows it (ITagResolverAppService): its code and its translations.
/// </summary>
public record TagLine(string TagCode, string[] Translations);
