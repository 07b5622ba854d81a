/*
 * Works out the profile directory where the app keeps its data, and the db config file paths
 * inside it. A static override takes precedence over App_Data/Profile-Default under the app base
 * directory. GetConfig or SetProfileDirectory sets the override, and paths read before that use
 * the default. AppProfilePaths reads the directory on each call, so it follows later changes.
 * SetConfig makes sure the chosen directory exists and reports a failure to create it as
 * AppStartupException.
 */
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Priravio.Core;
using Priravio.IO.Extensions;
using Priravio.Modules;

namespace Priravio.Startup;

internal class AppProfilePaths
{
    public string ProfileDirectory => AppStartupSetup.GetProfileDirectory();

    public string GetPath(params string[] paths)
    {
        if (paths.Length == 0)
        {
            return ProfileDirectory;
        }

        if (paths.Length == 1)
        {
            return Path.Combine(ProfileDirectory, paths[0]);
        }

        // For two or more segments, the profile directory is put in front and all parts are
        // combined, e.g. ("logs", "a.txt") gives <profile>/logs/a.txt.
        return Path.Combine(new[] { ProfileDirectory }.Concat(paths).ToArray());
    }
}

internal class AppStartupPhases
{
    public const string Startup = "Startup";
    public const string PrepareStartup = "PrepareStartup";
}

internal class AppStartupSetup
{
    public const string ProfileConfigurationKey = "ProfileDirectory";
    /// <summary>
    /// Shared process-wide state; null or empty means the default directory is used.
    /// </summary>
    private static string? profileDirectoryOverride;

    public static void SetProfileDirectory(string profileDirectory)
        => profileDirectoryOverride = profileDirectory;
    public static string GetDbConfigPath() => 
        Path.Combine(GetProfileDirectory(), "db.config");
    public static string GetDbSetupConfigPath() => 
        Path.Combine(GetProfileDirectory(), "db-setup.config");
    public static string GetProfileDirectory()
    {
        var profileDiretoryPath = string.IsNullOrEmpty(profileDirectoryOverride) ? GetDefaultProfileDirectory() : profileDirectoryOverride;

        // Any double quotes are stripped, so a value given as "C:\data" with quotes becomes
        // C:\data.
        if (profileDiretoryPath.Contains('"'))
        {
            profileDiretoryPath = profileDiretoryPath.Replace("\"", "");
        }
        
        return profileDiretoryPath;
    }

    public static string GetDefaultProfileDirectory() => 
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, 
            "App_Data", 
            "Profile-Default");

    public static AppStartupConfig? GetConfig(IConfigurationRoot configation)
    {
        var profileRootDirectory = configation.GetValue<string>("ProfileDirectory");
        
        var baseProfileDirectory = profileRootDirectory?.EnsureProfileDirectory();

        // An empty or missing result leaves the existing override in place, but the returned
        // config still falls back to the default directory.
        if (!string.IsNullOrEmpty(baseProfileDirectory))
        {
            SetProfileDirectory(baseProfileDirectory);
        }
        
        return new AppStartupConfig(baseProfileDirectory ?? GetDefaultProfileDirectory());
    }

    public static void SetConfig(AppStartupConfig config)
    {
        if (!config.ProfileDirectoryExists())
        {
            try
            {
                // Only reached when the directory is missing, and any exception from preparing it
                // is wrapped with its message.
                config.EnsurePrepareConfig();
            }
            catch (Exception ex)
            {
                throw new AppStartupException(
                    $$"""Invalid ProfileDirectory, '{{config}}' not exists, and failed to create it: {{ex.Message }}""");
            }
        }
    }

}
