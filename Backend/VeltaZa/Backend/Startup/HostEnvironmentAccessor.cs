using Microsoft.Extensions.Hosting;

namespace VeltaZa.Backend.Startup;

internal static class HostEnvironmentAccessor
{
    public static IHostEnvironment Environment { get; private set; }

    public static void SetEnvironment(IHostEnvironment environment)
    {
        Environment = environment;
    }
}
