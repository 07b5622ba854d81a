/*
 * Carries one named text field's content together with its recognition tags.
 */
namespace VeltaZa.Backend.TextSearch.Services;

internal class FieldText
{
    public string Name { get; set; }
    public string Content { get; set; }
    public RecognitionTag[] RecognitionTags { get; set; }
}
