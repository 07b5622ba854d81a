/*
 * Holds a fixed array of web origins that, by its name, serves as the cross-origin allow list.
 */
namespace DrasaTec.Backend.Application.Host;

internal class CorsOrigins
{
    /// <summary>
    /// Each entry is a scheme, host and optional port with no path or trailing slash, which is the
    /// form browsers send in the Origin header.
    /// </summary>
    public static readonly string[] AllowedOrigins = new string[]
    {
        "https://app.example",
        "https://update.app.example",
        "https://client-api.app.example",
        "http://127.0.0.1:4200",
        "http://192.168.3.100",
        "http://192.168.3.100:8888",
        "http://192.168.3.100:4200",
        "http://192.168.3.191:4200",
        "http://192.168.3.191:7200",
        "http://localhost:4200",
        "http://localhost:4300",
        "http://localhost:6200",
        "http://localhost:7200",
        "http://localhost:9200",
        "http://127.0.0.1:9200",
        "https://localhost:44300",
        "http://localhost:2918",
        "http://localhost:8081"
    };
}
