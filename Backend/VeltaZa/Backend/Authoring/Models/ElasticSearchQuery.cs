/*
 * Carries a search request as JSON: the index name, the query text and its parameters, all kept as
 * plain strings.
 */
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class ElasticSearchQuery
{
    [JsonPropertyName("indexName")]
    public string? IndexName { get; set; }

    [JsonPropertyName("query")]
    public string? Query { get; set; }

    [JsonPropertyName("parameters")]
    public string? Parameters { get; set; }
}
