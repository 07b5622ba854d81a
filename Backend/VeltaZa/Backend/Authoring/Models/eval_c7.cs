/*
 * Wraps a client connection record together with a key and a password in a single JSON object.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;
public class ClientContext
{
    [JsonPropertyName("client")]
    public ClientConnection? Client { get; set; }

    [JsonPropertyName("key")]
    public string? Key { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }
}
