/*
 * Carries the inputs for setting up a site as JSON: its names, database settings, administrator
 * account, recipe and time zone.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;
public class SetupContext
{
    /// <summary>
    /// Name, SiteName, UserName and Email all use Required with AllowEmptyStrings, so validation
    /// rejects only null; empty strings pass.
    /// </summary>
    [JsonPropertyName("name")]
    [Required(AllowEmptyStrings = true)]
    public string? Name { get; set; }

    [JsonPropertyName("siteName")]
    [Required(AllowEmptyStrings = true)]
    public string? SiteName { get; set; }

    [JsonPropertyName("databaseProvider")]
    public string? DatabaseProvider { get; set; }

    [JsonPropertyName("connectionString")]
    public string? ConnectionString { get; set; }

    [JsonPropertyName("tablePrefix")]
    public string? TablePrefix { get; set; }

    [JsonPropertyName("userName")]
    [Required(AllowEmptyStrings = true)]
    public string? UserName { get; set; }

    [JsonPropertyName("email")]
    [Required(AllowEmptyStrings = true)]
    public string? Email { get; set; }

    /// <summary>
    /// Not marked Required, so validation leaves a null password alone.
    /// </summary>
    [JsonPropertyName("password")]
    public string? Password { get; set; }

    [JsonPropertyName("recipeName")]
    public string? RecipeName { get; set; }

    /// <summary>
    /// System.Text.Json reads and writes a byte array as a Base64 string.
    /// </summary>
    [JsonPropertyName("recipe")]
    public byte[]? Recipe { get; set; }

    [JsonPropertyName("siteTimeZone")]
    public string? SiteTimeZone { get; set; }
}
