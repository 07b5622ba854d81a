using DrasaTec.Backend.Application.Host;

namespace VeltaZa.Configuration;

internal static class AppConfigurations
{
    public static string[] AllowOrigins => CorsOrigins.AllowedOrigins;
}
