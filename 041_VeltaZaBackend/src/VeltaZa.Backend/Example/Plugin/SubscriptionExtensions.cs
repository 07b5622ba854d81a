using System;

/// <summary>
/// When a subscription ends.
/// </summary>
internal static class SubscriptionExtensions
{
    public static DateTime GetExpiryDate(this Subscription subscription)
    {
        return subscription.EndDateUtc;
    }
}
