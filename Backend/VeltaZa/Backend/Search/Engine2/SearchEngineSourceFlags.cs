using System;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Reads a request's engine names (searchEngineSources) as flags; no names asks the default engines, Lexical and Simple.
/// </summary>
internal static class SearchEngineSourceFlags
{
    public static SearchEngineSources Parse(string[] names)
    {
        if (names == null || names.Length == 0)
        {
            return SearchEngineSources.Lexical | SearchEngineSources.Simple;
        }

        SearchEngineSources sources = default;
        foreach (var name in names)
        {
            if (Enum.TryParse<SearchEngineSources>(name, true, out var source))
            {
                sources |= source;
            }
        }

        return sources;
    }

    public static bool Has(SearchEngineSources sources, SearchEngineSources flag)
    {
        return (sources & flag) == flag;
    }
}
