using System.Threading.Tasks;

/// <summary>
/// The account of this installation on the user portal: sign-up, sign-in, the current user, token refresh and sign-out,
/// through the cloud client (<see cref="gh_eval_ea"/>), which keeps the signed-in session; and, as the licence manager, this
/// installation with its current subscription (the one kept on this machine, <see cref="ISubscriptionStore"/>).
/// </summary>
internal class gh_eval_cz
{
    private readonly gh_eval_ea _cloudClient;
    private readonly ISubscriptionStore _subscriptions;

    public gh_eval_cz(gh_eval_ea cloudClient, ISubscriptionStore subscriptions)
    {
        _cloudClient = cloudClient;
        _subscriptions = subscriptions;
    }

    public gh_eval_cp GetValidLicense()
    {
        if (_subscriptions.GetSubscription() == null)
        {
            _subscriptions.InitializeAsync(null!).GetAwaiter().GetResult();
        }

        return new gh_eval_cp { CurrentSubscription = _subscriptions.GetSubscription() };
    }

    public Task<gh_eval_dl> eval_a(gh_eval_dn request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task<gh_eval_d9> eval_a(gh_eval_d8 request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task<gh_eval_dl> eval_a(bool refresh)
    {
        return _cloudClient.eval_b(refresh);
    }

    public Task<gh_eval_d7> eval_h()
    {
        return _cloudClient.eval_c();
    }

    public Task<gh_eval_d9> eval_g()
    {
        return _cloudClient.eval_e();
    }
}
