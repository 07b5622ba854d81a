using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Manager;

internal class SubscriptionFeatureGate
{
    private readonly gh_eval_cz subscriptionSource;

    public SubscriptionFeatureGate(gh_eval_cz source)
    {
        subscriptionSource = source;
    }

    public async Task<bool> IsAllowedAsync()
    {
        Subscription? currentSubscription = subscriptionSource.GetValidLicense().CurrentSubscription;
        return currentSubscription == null || await LicenseExtensions.IsSubscriptionExpiredAsync(currentSubscription);
    }

    public bool IsAllowed()
    {
        Subscription? currentSubscription = subscriptionSource.GetValidLicense().CurrentSubscription;
        if (currentSubscription != null)
        {
            return LicenseExtensions.IsSubscriptionExpired(currentSubscription);
        }
        return true;
    }
}
