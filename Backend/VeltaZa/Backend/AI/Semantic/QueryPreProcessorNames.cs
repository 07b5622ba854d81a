/*
 * Holds a string constant whose value is "SemanticQuery", taken from nameof.
 */
namespace VeltaZa.Backend.AI.Semantic;

public class QueryPreProcessorNames
{
    public const string SemanticQuery = nameof(SemanticQuery);
}
