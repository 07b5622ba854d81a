/*
 * Decides whether a feature is allowed from the current subscription of the license that
 * subscriptionSource returns. The synchronous and asynchronous forms apply the same rule.
 */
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
        gh_eval_ct? currentSubscription = subscriptionSource.GetValidLicense().CurrentSubscription;
        // A missing subscription gives true; otherwise the result is gh_eval_dw's expiry answer,
        // so an expired subscription also gives true.
        return currentSubscription == null || await gh_eval_dw.IsSubscriptionExpiredAsync(currentSubscription);
    }

    public bool IsAllowed()
    {
        gh_eval_ct? currentSubscription = subscriptionSource.GetValidLicense().CurrentSubscription;
        if (currentSubscription != null)
        {
            return gh_eval_dw.IsSubscriptionExpired(currentSubscription);
        }
        return true;
    }
}
