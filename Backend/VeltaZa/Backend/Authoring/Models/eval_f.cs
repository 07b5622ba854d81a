/*
 * Groups invitation data as JSON: the current subscription, the maximum subscription, one
 * invitation, the sending user, an action type string and a list of invitation records.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class InvitationElement
{
    [JsonPropertyName("subscription")]
    public Subscription? Subscription { get; set; }

    [JsonPropertyName("maxSubscription")]
    public MaxSubscription? MaxSubscription { get; set; }

    [JsonPropertyName("invitation")]
    public Invitation? Invitation { get; set; }

    [JsonPropertyName("actionType")]
    public string? ActionType { get; set; }

    [JsonPropertyName("fromUser")]
    public FromUser? FromUser { get; set; }

    /// <summary>
    /// Uses the same Invitation type as the single invitation above, so every record has the same
    /// shape.
    /// </summary>
    [JsonPropertyName("invitationRecords")]
    public List<Invitation>? InvitationRecords { get; set; }
}
