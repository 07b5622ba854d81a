using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using VeltaZa.Clients;

namespace VeltaZa.Backend;

/// <summary>
/// This installation on the user portal: the signed-in user's account, the installation's own information (its machine
/// fingerprint as client id), invitation codes, licence keys and the subscription status, through the cloud client.
/// </summary>
class ClientAppService : ApplicationServiceBase
{
    private readonly CloudClient _cloudClient;

    public ClientAppService(CloudClient cloudClient, IServiceProvider serviceProvider) : base(serviceProvider)
    {
        _cloudClient = cloudClient;
    }

    public Task<MyInfo> GetMyInfoAsync()
    {
        return _cloudClient.eval_b();
    }

    public Task<ClientInfo> GetClientAppInfoAsync()
    {
        var info = new ClientInfo
        {
            ClientId = LicenseCrypto.GetFingerprintHash(HardwareInfo.n()),
            Version = typeof(ClientAppService).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                      ?? typeof(ClientAppService).Assembly.GetName().Version?.ToString(),
            OSPlatformName = RuntimeInformation.OSDescription
        };
        return Task.FromResult(info);
    }

    public Task<string> SetFromInvitationCodeAsync(InvitationCodeRequest request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task SaveClientAppAsync(string clientId, string clientVersion)
    {
        return _cloudClient.eval_a(clientId, clientVersion);
    }

    public Task<SubscriptionStatus> ApplySubscriptionKeyAsync(LicenseKeyRequest request)
    {
        return _cloudClient.eval_a(request);
    }

    public Task<SubscriptionStatus> SubscriptionStatusAsync(ClientInfo client)
    {
        return _cloudClient.eval_a(client);
    }
}
