using System;
using System.Linq;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// The fields a keyword searches, as a set; the simple engine searches names and paths only.
/// </summary>
internal static class SearchFieldSets
{
    [Flags]
    internal enum Fields
    {
        None = 0,
        Name = 1,
        Path = 2,
        Content = 4,
        RecognitionTags = 8
    }

    public static Fields FromNames(string[] names)
    {
        return (names ?? Array.Empty<string>())
            .Select(name => Enum.TryParse<Fields>(name, out var field) ? field : Fields.None)
            .Aggregate(Fields.None, (all, field) => all | field);
    }

    public static bool IsSupportedBySimpleEngine(Fields fields)
    {
        return fields != Fields.None && (fields & ~(Fields.Name | Fields.Path)) == Fields.None;
    }
}
