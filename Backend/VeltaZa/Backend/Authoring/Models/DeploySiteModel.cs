/*
 * Carries the settings that describe a tenant as JSON: its name, database provider and connection,
 * table prefix, request URL host and prefix, recipe and feature profile.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class TenantDescriptorModel
{
    [JsonPropertyName("description")]
    public string? Description { get; set; }

    /// <summary>
    /// Data-annotation validation with AllowEmptyStrings rejects only a null Name; an empty string
    /// passes.
    /// </summary>
    [JsonPropertyName("name")]
    [Required(AllowEmptyStrings = true)]
    public string? Name { get; set; }

    [JsonPropertyName("databaseProvider")]
    public string? DatabaseProvider { get; set; }

    [JsonPropertyName("requestUrlPrefix")]
    public string? RequestUrlPrefix { get; set; }

    [JsonPropertyName("requestUrlHost")]
    public string? RequestUrlHost { get; set; }

    [JsonPropertyName("connectionString")]
    public string? ConnectionString { get; set; }

    [JsonPropertyName("tablePrefix")]
    public string? TablePrefix { get; set; }

    [JsonPropertyName("recipeName")]
    public string? RecipeName { get; set; }

    [JsonPropertyName("featureProfile")]
    public string? FeatureProfile { get; set; }
}
