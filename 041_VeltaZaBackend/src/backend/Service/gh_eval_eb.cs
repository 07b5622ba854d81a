using System;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;

internal static class HttpClientServiceExtensions
    {
        public static IServiceCollection AddHttpClients(this IServiceCollection services)
    {
        Uri baseAddress = new Uri(gh_eval_na.eval_a("aHR0cHM6Ly91c2VycG9ydGFsLXYyLnNlYWRlc2t0b3BzZWFyY2guY29tLw=="));

        System.Text.Json.JsonSerializerOptions jsonSerializerOptions = new System.Text.Json.JsonSerializerOptions();
        jsonSerializerOptions.Converters.Add(new gh_eval_aks());

        var jsonSettings = new gh_eval_aj9();
        jsonSettings.eval_j(new gh_eval_akr(jsonSerializerOptions));

        gh_eval_air.eval_a<gh_eval_c1, gh_eval_d.eval_a>(services, jsonSettings)
            .ConfigureHttpClient(client =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = baseAddress;
            });

        gh_eval_air.eval_a<gh_eval_c2, gh_eval_d.eval_b>(services, jsonSettings)
            .ConfigureHttpClient(client =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = baseAddress;
            });

        gh_eval_air.eval_a<gh_eval_c3, gh_eval_d.eval_c>(services, jsonSettings)
            .ConfigureHttpClient(client =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = baseAddress;
            });

        gh_eval_air.eval_a<gh_eval_c4, gh_eval_d.eval_d>(services, jsonSettings)
            .ConfigureHttpClient(client =>
            {
                ConfigureDefaults(client);

                client.BaseAddress = baseAddress;
            });

        services.AddSingleton<gh_eval_c5>();
        services.AddSingleton<gh_eval_ea>();
        services.AddScoped<gh_eval_cz>();
        services.AddScoped<gh_eval_du>();

        return services;
    }

    private static void ConfigureDefaults(HttpClient client)
    {
        client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
    }    
}
