/*
 * Expands a tag line into predicted tag items and holds two boolean constants.
 */
namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

public class TagUtility
{
    public const bool UseAsync = false;
    public const bool UseTagCode = false;

    /// <summary>
    /// Appends one TagItem per translation, all sharing the line's code and the given ratio, so two
    /// translations add two items; a null or empty array adds one untranslated item.
    /// </summary>
    public static void Add(IList<TagItem> tags, TagLine tagLine, float ratio)
    {
        var translations = tagLine.Translations;

        if (translations is { Length: > 0 })
        {
            if (translations.Length > 1)
            {
                for (var i = 0; i < translations.Length; i++)
                {
                    tags.Add(new TagItem(tagLine.TagCode, ratio, translations[i]));
                }

                return;
            }

            tags.Add(new TagItem(tagLine.TagCode, ratio, translations[0]));
            return;
        }

        tags.Add(new TagItem(tagLine.TagCode, ratio, null));
    }
}
