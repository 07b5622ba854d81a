/*
 * Carries one client's connection record as JSON: identity, address, version, subscription,
 * free-form properties and local storage. InstallDateUtc and OSPlatformName have no explicit JSON
 * name, so they follow the serializer's naming policy.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class ClientConnection
{
    /// <summary>
    /// Each value is an ElasticElementItem1, which is a collection of its own type, so property
    /// values can nest to any depth.
    /// </summary>
    [JsonPropertyName("properties")]
    public IDictionary<string, ElasticElementItem1>? Properties { get; set; }
    public DateTime InstallDateUtc { get; set; }
    [JsonPropertyName("clientId")]
    public string? ClientId { get; set; }
    [JsonPropertyName("userId")]
    public string? UserId { get; set; }
    [JsonPropertyName("ip")]
    public string? Ip { get; set; }
    [JsonPropertyName("version")]
    public string? Version { get; set; }
    [JsonPropertyName("subscription")]
    public ClientSubscription? Subscription { get; set; }
    [JsonPropertyName("localStorage")]
    public IDictionary<string, object>? LocalStorage { get; set; }
    public string? OSPlatformName { get; set; }
}
