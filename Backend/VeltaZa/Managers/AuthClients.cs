/*
 * Describes the JSON of an OAuth refresh-token exchange: the request body that is sent and the
 * token response that is read back. JsonPropertyName fixes each wire name, so clientId still
 * serializes as client_id.
 */
using System.Text.Json.Serialization;

namespace VeltaZa.Managers;

internal class BaseOAuthClient
{
    [JsonPropertyName("grant_type")]
    public string grant_type { get; set; }
    [JsonPropertyName("client_id")]
    public string clientId { get; set; }
}

internal class OAuthClientRefreshTokenRequest : BaseOAuthClient
{
    [JsonPropertyName("refresh_token")]
    public string refresh_token { get; set; }
    
    public OAuthClientRefreshTokenRequest()
    {
        // The base class leaves grant_type null, so this request type sets it in its constructor.
        grant_type = "refresh_token";
    }
}

internal class TokenResponse
{
    [JsonPropertyName("token_type")]
    public string token_type { get; set; }
    [JsonPropertyName("access_token")]
    public string access_token { get; set; }
    [JsonPropertyName("expires_in")]
    public int expires_in { get; set; }
    [JsonPropertyName("refresh_token")]
    public string refresh_token { get; set; }
}
