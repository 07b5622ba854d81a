/*
 * Options for query parsing, with keyword extraction enabled by default.
 */
namespace VeltaZa.Backend.AI.Semantic;

public class QueryParseOptions
{
    public static QueryParseOptions Default { get; } = new();

    public bool ExtractKeywords { get; init; } = true;

    public bool Strict { get; init; }
}
