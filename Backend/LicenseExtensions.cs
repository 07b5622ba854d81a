/*
 * Extension methods report whether a subscription has expired, taken either directly or as the
 * current subscription of the manager's valid license, in async and blocking forms. Each compares
 * the expiry date from SubscriptionExtensions with the current UTC time and throws
 * InvalidOperationException when no subscription is present.
 */
using System;
using System.Threading.Tasks;

internal static class LicenseExtensions
{
    public static async ValueTask<bool> IsLicenseExpiredAsync(this ILicenseManager licenseManager)
    {
        // The time is read before the expiry lookup is awaited, so the comparison uses the moment
        // the call began, not the moment the lookup finished.
        var dt = DateTime.UtcNow;
        ISubscription subscription = licenseManager.GetValidLicense().CurrentSubscription;
        if (subscription == null)
            throw new InvalidOperationException("Invalid Subscription");
        // The comparison is strict, so a subscription whose expiry equals the current time still
        // counts as valid.
        return await SubscriptionExtensions.GetExpiryDateAsync(subscription) < dt;
    }

    public static async ValueTask<bool> IsSubscriptionExpiredAsync(this ISubscription subscription)
    {
        if (subscription == null)
        {
            throw new InvalidOperationException("Invalid Subscription");
        }
        var dt = DateTime.UtcNow;
        return await SubscriptionExtensions.GetExpiryDateAsync(subscription) < dt;
    }

    public static bool IsLicenseExpired(this ILicenseManager licenseManager)
    {
        var dt = DateTime.UtcNow;
        ISubscription subscription = licenseManager.GetValidLicense().CurrentSubscription;
        if (subscription is null)
            throw new InvalidOperationException("Invalid Subscription");
        return SubscriptionExtensions.GetExpiryDate(subscription) < dt;
    }

    public static bool IsSubscriptionExpired(this ISubscription subscription)
    {
        if (subscription == null)
        {
            throw new InvalidOperationException("Invalid Subscription");
        }
        var dt = DateTime.UtcNow;
        return SubscriptionExtensions.GetExpiryDate(subscription) < dt;
    }

}
