using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Pairs a name with an EntryValue; the constructor leaves Description unset, so it stays null
/// until it is assigned.
/// </summary>
internal class NamedEntry<T>
{
    public NamedEntry(string name, EntryValue<T> value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; set; }

    public string Description { get; set; }

    public EntryValue<T> Value { get; set; }
}

internal struct PrefixedIndex
{
    public readonly string Value;
    public readonly string Prefix;
    public readonly int Index;

    /// <summary>
    /// Parses a "prefix-index" string, so "abc-12" gives Prefix "abc" and Index 12; any parts after
    /// the second dash are ignored.
    /// </summary>
    public PrefixedIndex(string value)
    {
        var parts = value.Split('-', StringSplitOptions.None);
        var prefix = parts[0];
        // Input with no dash throws IndexOutOfRangeException here, and a non-numeric index makes
        // int.Parse throw FormatException.
        var index = int.Parse(parts[1]);
        Value = value;
        Prefix = prefix;
        Index = index;
    }
}

[DebuggerDisplay("SourceId={SourceId}, Items={Items}")]
internal class SourceItems
{
    public SourceItems(IList<SourceItem> items)
    {
        Items = items;
    }

    public IList<SourceItem> Items { get; set; }
}

[DebuggerDisplay("Range = {Range}, Spans = {Spans}")]
internal readonly struct SpannedRange
{
    public LineRange Range { get; }

    public TextSpan[] Spans { get; }

    public SpannedRange(LineRange range, TextSpan[] spans)
    {
        Range = range;
        Spans = spans;
    }
}

/// <summary>
/// The AutoMap attribute ties this type to SpannedRange, with the DTO versions of the range and
/// span types.
/// </summary>
[AutoMap(typeof(SpannedRange))]
[DebuggerDisplay("Range = {Range}, Spans = {Spans}")]
internal class SpannedRangeDto
{
    public LineRangeDto Range { get; init; }

    public TextSpanDto[] Spans { get; init; }

    public SpannedRangeDto(LineRangeDto range, TextSpanDto[] spans)
    {
        Range = range;
        Spans = spans;
    }
}

internal record SpanMatch(MatchedItem<TextSpan> Item, LineRange Range)
{
    public override string ToString()
    {
        // The doubled braces print literal braces, and Range is shown under the label
        // lineNumRanges.
        return $"{{ Item = {Item}, lineNumRanges = {Range} }}";
    }
}
