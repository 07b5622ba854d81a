using System.Threading.Tasks;
using API.Query.DataModels;
using VeltaZa;
using VeltaZa.Clients;

/// <summary>
/// The account of this installation on the user portal: sign-up, sign-in, the current user, token refresh and sign-out,
/// through the cloud client (<see cref="CloudClient"/>), which keeps the signed-in session; and, as the licence manager, this
/// installation with its current subscription (the one kept on this machine, <see cref="ISubscriptionStore"/>).
/// </summary>
internal class gh_eval_cz
{
    private readonly CloudClient _cloudClient;
    private readonly ISubscriptionStore _subscriptions;

    public gh_eval_cz(CloudClient cloudClient, ISubscriptionStore subscriptions)
    {
        _cloudClient = cloudClient;
        _subscriptions = subscriptions;
    }

    public Install GetValidLicense()
    {
        if (_subscriptions.GetSubscription() == null)
        {
            _subscriptions.InitializeAsync(null!).GetAwaiter().GetResult();
        }

        return new Install { CurrentSubscription = _subscriptions.GetSubscription() };
    }

    public Task<UserInfo> eval_a(SignUpRequest request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task<StartupPair> eval_a(PasswordTokenRequest request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task<UserInfo> eval_a(bool refresh)
    {
        return _cloudClient.eval_b(refresh);
    }

    public Task<TokenResponse> eval_h()
    {
        return _cloudClient.eval_c();
    }

    public Task<StartupPair> eval_g()
    {
        return _cloudClient.eval_e();
    }
}
