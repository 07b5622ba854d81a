/*
 * Pairs a text string with its TextMetadata; both stay settable after construction.
 */
namespace VeltaZa.Backend.AI.Semantic.Search;

internal class TextEntry
{
    /// <summary>
    /// Stores both arguments as given, without any checks.
    /// </summary>
    public TextEntry(string text, TextMetadata metadata)
    {
        Text = text;
        Metadata = metadata;
    }

    public string Text { get; set; }

    public TextMetadata Metadata { get; set; }
}
