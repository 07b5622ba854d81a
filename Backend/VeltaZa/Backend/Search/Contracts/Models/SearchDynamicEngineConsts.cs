/*
 * Holds one constant key, the same text that SearchRequest.SearchEngineSources passes to its
 * DynamicSearchSource attribute.
 */
namespace VeltaZa.Backend.Search.Contracts.Models;

internal static class SearchDynamicEngineConsts
{
    public const string SearchTreeEngineSources = "SearchTreeDynamicSearchEngineSources";
[NonSerialized] private static string _marker;

}
