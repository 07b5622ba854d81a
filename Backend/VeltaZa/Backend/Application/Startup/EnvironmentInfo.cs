using System;
using System.IO;
using Microsoft.Extensions.Configuration;

namespace VeltaZa.Backend.Application.Startup;

internal static class EnvironmentInfo
{
    public const string ProfileConfigurationKey = "ProfileDirectory";

    public static DirectoryPath ProfileDirectory { get; set; }

    public static DirectoryPath GetProfileDirectory(IConfiguration configuration)
    {
        var path = configuration.GetValue<string>(ProfileConfigurationKey);
        if (string.IsNullOrEmpty(path))
        {
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Profile-Default");
        }

        if (path.Contains('"'))
        {
            path = path.Replace("\"", "");
        }

        var profileDirectory = new DirectoryPath(path);
        if (!profileDirectory.Exists)
        {
            Directory.CreateDirectory(profileDirectory.Path);
        }

        return profileDirectory;
    }
}
