using System;
using System.Threading.Tasks;
using VeltaZa.Backend.SubscriptionContract;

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
        gh_eval_ct? currentSubscription = subscriptionSource.eval_c().CurrentSubscription;
        return currentSubscription == null || await gh_eval_dw.eval_b(currentSubscription);
    }

    public bool IsAllowed()
    {
        gh_eval_ct? currentSubscription = subscriptionSource.eval_c().CurrentSubscription;
        if (currentSubscription != null)
        {
            return gh_eval_dw.a(currentSubscription);
        }
        return true;
    }
}
