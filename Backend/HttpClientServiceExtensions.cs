/*
 * Registers four Refit API clients and their supporting services for dependency injection. All
 * four clients share one RefitSettings instance that uses System.Text.Json with enums written as
 * strings. Each client gets the same X-Requested-With header, and its base address is resolved
 * from configuration whenever its HttpClient is built. The method returns the same collection so
 * registrations can be chained.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Refit;
using System.Text.Json.Serialization;
using VeltaZa.Backend.Common;
using VeltaZa.Clients;

internal static class HttpClientServiceExtensions
    {
        public static IServiceCollection AddHttpClients(this IServiceCollection services)
    {
        // The default address is decoded once per call here and captured by every client's
        // configuration callback.
        Uri baseAddress = new Uri(Base64Helper.Decode("aHR0cHM6Ly91c2VycG9ydGFsLXYyLnNlYWRlc2t0b3BzZWFyY2guY29tLw=="));

        System.Text.Json.JsonSerializerOptions jsonSerializerOptions = new System.Text.Json.JsonSerializerOptions();
        // Enums are written and read as their member names rather than as numbers.
        jsonSerializerOptions.Converters.Add(new JsonStringEnumConverter());

        var jsonSettings = new RefitSettings();
        jsonSettings.ContentSerializer = new SystemTextJsonContentSerializer(jsonSerializerOptions);

        // The callback runs each time the factory builds an HttpClient, so the configured address
        // is read at that point rather than at registration.
        services.AddRefitClient<IAccountApi>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddRefitClient<IClientAppApi>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddRefitClient<IInvitationApi>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddRefitClient<ISubscriptionApi>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddSingleton<ApiRequestExecutor>();
        services.AddSingleton<gh_eval_ea>();
        services.AddScoped<gh_eval_cz>();
        services.AddScoped<SubscriptionStore>();
        // Forwarding to the concrete registration makes both service types resolve to one shared
        // instance within a scope.
        services.AddScoped<ISubscriptionStore>(serviceProvider => serviceProvider.GetRequiredService<SubscriptionStore>());

        return services;
    }

    // The user portal's address: the setting UserPortal:BaseAddress when given (e.g. a portal on 127.0.0.1), else the official one.
    private static Uri GetBaseAddress(IServiceProvider serviceProvider, Uri baseAddress)
    {
        var configured = serviceProvider.GetService<Microsoft.Extensions.Configuration.IConfiguration>()?["UserPortal:BaseAddress"];
        // A non-empty setting that is not an absolute URI makes the Uri constructor throw
        // UriFormatException.
        return string.IsNullOrEmpty(configured) ? baseAddress : new Uri(configured);
    }

    private static void ConfigureDefaults(HttpClient client)
    {
        // Add appends the value, so a client configured twice would carry the header twice.
        client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
    }    
}
