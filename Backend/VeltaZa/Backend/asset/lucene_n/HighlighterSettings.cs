/*
 * Holds highlighter options, set once through init accessors in an object initializer.
 */
namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Highlighter settings
/// </summary>
internal class HighlighterSettings
{
    private readonly int _maxNumFragments;

    private readonly string _preTags;

    private readonly string _postTags;

    public int FragCharSize
    {
        get => _fragCharSize;
        init => _fragCharSize = value;
    }

    public int MaxNumFragments
    {
        get => _maxNumFragments;
        init => _maxNumFragments = value;
    }

    public string PreTags
    {
        get => _preTags;
        init => _preTags = value;
    }

    public string PostTags
    {
        get => _postTags;
        init => _postTags = value;
    }

    /// <summary>
    /// The initializer runs before any init accessor, so 50 stands unless FragCharSize is set;
    /// other unset options stay 0 or null.
    /// </summary>
    private readonly int _fragCharSize = 50;
}
