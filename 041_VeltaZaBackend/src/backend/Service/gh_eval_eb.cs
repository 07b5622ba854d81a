using System;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Refit;

internal static class HttpClientServiceExtensions
    {
        public static IServiceCollection AddHttpClients(this IServiceCollection services)
    {
        Uri baseAddress = new Uri(gh_eval_na.Decode("aHR0cHM6Ly91c2VycG9ydGFsLXYyLnNlYWRlc2t0b3BzZWFyY2guY29tLw=="));

        System.Text.Json.JsonSerializerOptions jsonSerializerOptions = new System.Text.Json.JsonSerializerOptions();
        jsonSerializerOptions.Converters.Add(new gh_eval_aks());

        var jsonSettings = new gh_eval_aj9();
        jsonSettings.ContentSerializer = new gh_eval_akr(jsonSerializerOptions);

        services.AddRefitClient<gh_eval_c1>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddRefitClient<gh_eval_c2>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddRefitClient<gh_eval_c3>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddRefitClient<gh_eval_c4>(jsonSettings)
            .ConfigureHttpClient((serviceProvider, client) =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = GetBaseAddress(serviceProvider, baseAddress);
            });

        services.AddSingleton<gh_eval_c5>();
        services.AddSingleton<gh_eval_ea>();
        services.AddScoped<gh_eval_cz>();
        services.AddScoped<gh_eval_du>();
        services.AddScoped<ISubscriptionStore>(serviceProvider => serviceProvider.GetRequiredService<gh_eval_du>());

        return services;
    }

    // The user portal's address: the setting UserPortal:BaseAddress when given (e.g. a portal on 127.0.0.1), else the official one.
    private static Uri GetBaseAddress(IServiceProvider serviceProvider, Uri baseAddress)
    {
        var configured = serviceProvider.GetService<Microsoft.Extensions.Configuration.IConfiguration>()?["UserPortal:BaseAddress"];
        return string.IsNullOrEmpty(configured) ? baseAddress : new Uri(configured);
    }

    private static void ConfigureDefaults(HttpClient client)
    {
        client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
    }    
}
