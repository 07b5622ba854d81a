/*
 * Holds the opening and closing tag strings for a formatter as settable properties backed by plain
 * fields.
 */
namespace VeltaZa.Backend.Common.Search;

[SearchSetting]
class HtmlFormatter : Formatter
{
    private string preTag;
    private string postTag;

    public string PreTag
    {
        get { return preTag; }
        set { preTag = value; }
    }

    public string PostTag
    {
        get { return postTag; }
        set { postTag = value; }
    }
}
