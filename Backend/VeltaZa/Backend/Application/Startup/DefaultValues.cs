using Microsoft.Extensions.Configuration;

namespace VeltaZa.Backend.Application.Startup;

internal static class DefaultValues
{
    public static IConfiguration Configuration { get; private set; }

    public static DirectoryPath ProfileDirectory { get; private set; }

    public static void Init(IConfiguration configuration, DirectoryPath profileDirectory)
    {
        Configuration = configuration;
        ProfileDirectory = profileDirectory;
    }
}
