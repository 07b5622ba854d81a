/*
 * Describes one content item as exchanged in JSON: its identifiers, type, publication flags,
 * timestamps and authorship, along with an arbitrary content payload.
 */
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class ContentElement
{
    /// <summary>
    /// Typed as object, so System.Text.Json reads whatever JSON is here into a JsonElement rather
    /// than a concrete type.
    /// </summary>
    [JsonPropertyName("content")]
    public object? Content { get; set; }

    /// <summary>
    /// Read from "contentItem" under a different C# name, and of the same type, so one item can
    /// carry another nested inside it.
    /// </summary>
    [JsonPropertyName("contentItem")]
    public ContentElement? ContentItem1 { get; set; }

    /// <summary>
    /// Non-nullable, so a missing "id" reads as 0, and missing "published" or "latest" flags read
    /// as false.
    /// </summary>
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("contentItemId")]
    public string? ContentItemId { get; set; }

    [JsonPropertyName("contentItemVersionId")]
    public string? ContentItemVersionId { get; set; }

    [JsonPropertyName("contentType")]
    public string? ContentType { get; set; }

    [JsonPropertyName("published")]
    public bool Published { get; set; }

    [JsonPropertyName("latest")]
    public bool Latest { get; set; }

    /// <summary>
    /// The timestamps are nullable and stay null when absent.
    /// </summary>
    [JsonPropertyName("modifiedUtc")]
    public DateTimeOffset? ModifiedUtc { get; set; }

    [JsonPropertyName("publishedUtc")]
    public DateTimeOffset? PublishedUtc { get; set; }

    [JsonPropertyName("createdUtc")]
    public DateTimeOffset? CreatedUtc { get; set; }

    [JsonPropertyName("owner")]
    public string? Owner { get; set; }

    [JsonPropertyName("author")]
    public string? Author { get; set; }

    [JsonPropertyName("displayText")]
    public string? DisplayText { get; set; }
}
