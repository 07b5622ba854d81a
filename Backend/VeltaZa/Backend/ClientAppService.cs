using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace VeltaZa.Backend;

/// <summary>
/// This installation on the user portal: the signed-in user's account, the installation's own information (its machine
/// fingerprint as client id), invitation codes, licence keys and the subscription status, through the cloud client.
/// </summary>
class ClientAppService : gh_eval_blg
{
    private readonly gh_eval_ea _cloudClient;

    public ClientAppService(gh_eval_ea cloudClient, IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _cloudClient = cloudClient;
    }

    public Task<gh_eval_df> GetMyInfoAsync()
    {
        return _cloudClient.eval_b();
    }

    public Task<gh_eval_c8> GetClientAppInfoAsync()
    {
        var info = new gh_eval_c8
        {
            ClientId = LicenseCrypto.GetFingerprintHash(gh_eval_bek.n()),
            Version = typeof(ClientAppService).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                      ?? typeof(ClientAppService).Assembly.GetName().Version?.ToString(),
            OSPlatformName = RuntimeInformation.OSDescription
        };
        return Task.FromResult(info);
    }

    public Task<string> SetFromInvitationCodeAsync(gh_eval_dh request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task SaveClientAppAsync(string clientId, string clientVersion)
    {
        return _cloudClient.eval_a(clientId, clientVersion);
    }

    public Task<gh_eval_dq> ApplySubscriptionKeyAsync(gh_eval_c7 request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task<gh_eval_dq> SubscriptionStatusAsync(gh_eval_c8 client)
    {
        return _cloudClient.eval_a(client);
    }
}
