/*
 * Holds tag and ratio pairs used as term input, plus variants that add a pair of scores.
 * TagStudioDefinition and its scored subclass are immutable once constructed.
 * TagArrayWordsInfoDefinition has a parameterless constructor and settable properties, and can be
 * copied from a TagDefinition. The scored subclasses take both scores in the constructor and
 * expose them read-only.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.Tags;

[DebuggerDisplay($"{nameof(Tag)}={{{nameof(Tag)}}}, {nameof(Ratio)}={{{nameof(Ratio)}}}")]
internal class TagStudioDefinition : TagDefinitionBase
{
    private readonly string _tag;
    /// <summary>
    /// The token stream writes this value as the four-byte payload of every token produced for the
    /// tag.
    /// </summary>
    private readonly float _ratio;
    [NonSerialized]
    private string? _toStringValue;

    public TagStudioDefinition(string tag, float ratio)
    {
        _tag = tag;
        _ratio = ratio;
    }

    public string Tag => _tag;

    public float Ratio => _ratio;
}

[DebuggerDisplay($"{nameof(Tag)}={{{nameof(Tag)}}}, {nameof(Ratio)}={{{nameof(Ratio)}}}, Score = {{{nameof(OriginalScore)}}}")]
internal class TagStudioDefinitionWithScore : TagStudioDefinition
{
    private readonly float _score;
    private readonly float _newFavorite;
    [NonSerialized]
    private string? _toStringValue;

    public TagStudioDefinitionWithScore(string tag, float ratio, float score, float newFavorite) 
        : base(tag, ratio)
    {
        _score = score;
        _newFavorite = newFavorite;
    }

    public float OriginalScore => _score;

    /// <summary>
    /// Returns the fourth constructor argument, stored apart from OriginalScore.
    /// </summary>
    public float FinalScore => _newFavorite;
}

[VeltaZaTagCommunicationInstance]
[DebuggerDisplay($"{nameof(Tag)}={{{nameof(Tag)}}}, {nameof(Ratio)}={{{nameof(Ratio)}}}")]
internal class TagArrayWordsInfoDefinition : TagDefinitionBase
{
    private string _tag;
    private float _ratio;
    [NonSerialized]
    private string? _toStringValue;

    /// <summary>
    /// Leaves Tag null and Ratio 0 until the setters are called.
    /// </summary>
    public TagArrayWordsInfoDefinition()
    {
    }

    public TagArrayWordsInfoDefinition(string tag, float ratio)
    {
        Tag = tag;
        Ratio = ratio;
    }

    /// <summary>
    /// Copies only Tag and Ratio from the given definition.
    /// </summary>
    public TagArrayWordsInfoDefinition(TagDefinition tagStudio)
        : this(tagStudio.Tag, tagStudio.Ratio)
    {
    }

    public string Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }

    public float Ratio
    {
        get { return _ratio; }
        set { _ratio = value; }
    }
}

[VeltaZaTagCommunicationInstance]
[DebuggerDisplay($"{nameof(Tag)}={{{nameof(Tag)}}}, {nameof(Ratio)}={{{nameof(Ratio)}}}, Score = {{{nameof(OriginalScore)}}}")]
internal class TagArrayWordsInfoDefinitionWithScore : TagArrayWordsInfoDefinition
{
    private readonly float _score;
    private readonly float _newFavorite;
    [NonSerialized]
    private string? _toStringValue;

    public TagArrayWordsInfoDefinitionWithScore(string tag, float ratio, float score, float newFavorite)
        : base(tag, ratio)
    {
        _score = score;
        _newFavorite = newFavorite;
    }

    public float OriginalScore => _score;
    /// <summary>
    /// Returns the fourth constructor argument, as in TagStudioDefinitionWithScore, while Tag and
    /// Ratio stay settable through the base class.
    /// </summary>
    public float FinalScore => _newFavorite;
}
