/*
 * Carries the invitation code a request comes from; validation rejects null but accepts an empty
 * string.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class InvitationModel
{
    [JsonPropertyName("fromInvitationCode")]
    [Required(AllowEmptyStrings = true)]
    public string? FromInvitationCode { get; set; }
}
