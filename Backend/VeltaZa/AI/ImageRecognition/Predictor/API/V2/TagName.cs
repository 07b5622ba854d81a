/*
 * Pairs one tag code with its translations, and both fields are fixed after construction.
 */
namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

public class TagLine
{
    public readonly string TagCode;
    public readonly string[] Translations;

    public TagLine(string tagCode, string[] translations)
    {
        TagCode = tagCode;
        Translations = translations;
    }
}
