using System;
using Microsoft.Extensions.Hosting;

namespace VeltaZa.Backend.Application.Startup;

internal static class HostBuilderHelper
{
    public static IHostBuilder Configure(IHostBuilder hostBuilder, Action<IHostBuilder> configure)
    {
        configure?.Invoke(hostBuilder);
        return hostBuilder;
    }
}
