using System;
using System.Threading.Tasks;

/// <summary>
/// When a subscription ends.
/// </summary>
internal static class SubscriptionExtensions
{
    public static DateTime GetExpiryDate(this Subscription subscription)
    {
        return subscription.EndDateUtc;
    }

    public static Task<DateTime> GetExpiryDateAsync(this Subscription subscription)
    {
        return Task.FromResult(subscription.EndDateUtc);
    }
}
