/*
 * Wraps a single maximum-subscription item under the JSON name "maxSubscription".
 */
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Authoring.Models;

public class IncreaseMaxSubscriptionModel
{
    [JsonPropertyName("maxSubscription")]
    public MaxSubscriptionItem? MaxSubscription { get; set; }
}
