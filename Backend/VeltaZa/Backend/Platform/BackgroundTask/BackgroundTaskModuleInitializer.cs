/*
 * Registers background-task service operations in a BackgroundTaskCollection. The one-argument
 * overload resolves the collection from the container and delegates to the two-argument overload.
 * That overload builds one named registration per app service. Each registration chains its
 * operations, giving each a target method, an operation name and, for some, the argument names.
 * The finished builder is then passed back to Add.
 */
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Platform.BackgroundTask;

internal class BackgroundTaskModuleInitializer
{
    /// <summary>
    /// Needs a BackgroundTaskCollection registered in the container; GetRequiredService throws when
    /// none is found.
    /// </summary>
    public static void Initialize(IServiceProvider serviceProvider) {
        Initialize(serviceProvider, serviceProvider.GetRequiredService<BackgroundTaskCollection>());
    }

    public static void Initialize(IServiceProvider serviceProvider, BackgroundTaskCollection services) {
        // Add<T>(name) starts a builder, and each Service call adds one operation to it. The outer
        // Add<T> takes the finished chain. The default arguments only fill the method signatures
        // inside the lambdas.
        services.Add<AccountAppService>(services.Add<AccountAppService>("AccountAppService")
            .Service(service => service.GetTest(default), "GetTest", new[] { "id" })
            .Service(service => service.SignUpAsync(default), "SignUpAsync", new[] { "request" })
            .Service(service => service.SignInAsync(default), "SignInAsync", new[] { "request" })
            .Service(service => service.GetCurrentUserAsync(default), "GetCurrentUserAsync", new[] { "refresh" })
            .Service(service => service.RefreshTokenAsync(), "RefreshTokenAsync")
            .Service(service => service.SignOut(), "SignOut"));

        // The argument-name arrays line up by position with the parameters. For example,
        // SaveClientAppAsync maps "clientId" to its first argument and "clientVersion" to its
        // second.
        services.Add<ClientAppService>(services.Add<ClientAppService>("ClientAppService")
            .Service(service => service.GetMyInfoAsync(), "GetMyInfoAsync")
            .Service(service => service.GetClientAppInfoAsync(), "GetClientAppInfoAsync")
            .Service(service => service.SetFromInvitationCodeAsync(default), "SetFromInvitationCodeAsync")
            .Service(service => service.SaveClientAppAsync(default, default), "SaveClientAppAsync", new[] { "clientId", "clientVersion" })
            .Service(service => service.ApplySubscriptionKeyAsync(default), "ApplySubscriptionKeyAsync")
            .Service(service => service.SubscriptionStatusAsync(default), "SubscriptionStatusAsync"));
    }
}
