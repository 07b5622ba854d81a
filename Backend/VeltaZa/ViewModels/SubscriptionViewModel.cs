/*
 * Carries a subscription's ids, type, owning user id, and start and end dates. MapExtension builds
 * it from the entity or the DTO and turns it back into a DTO.
 */
using System;

namespace VeltaZa.ViewModels;

internal class SubscriptionViewModel
{
    public SubscriptionViewModel(string id, string cloudSubscriptionId, string subscriptionType, DateTime startDateUtc, DateTime endDateUtc, string userId)
    {
        Id = id;
        CloudSubscriptionId = cloudSubscriptionId;
        SubscriptionType = subscriptionType;
        // Only the constructor runs dates through ToUtcDate, labelled with the parameter name; the
        // public setters store values unchanged.
        StartDateUtc = startDateUtc.ToUtcDate("startDateUtc");
        EndDateUtc = endDateUtc.ToUtcDate("endDateUtc");
        UserId = userId;
    }

    public string Id { get; set; }

    public string CloudSubscriptionId { get; set; }

    public string SubscriptionType { get; set; }

    public DateTime StartDateUtc { get; set; }

    public DateTime EndDateUtc { get; set; }

    public string UserId { get; set; }
}
