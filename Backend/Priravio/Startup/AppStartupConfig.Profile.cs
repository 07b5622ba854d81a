using System.IO;

namespace Priravio.Startup;

/// <summary>
/// The profile directory the application starts with (AppStartupSetup.GetConfig/SetConfig).
/// </summary>
internal class AppStartupConfig
{
    public AppStartupConfig(string profileDirectory)
    {
        ProfileDirectory = profileDirectory;
    }

    public string ProfileDirectory { get; }

    public bool ProfileDirectoryExists() => Directory.Exists(ProfileDirectory);

    /// <summary>
    /// Creates the profile directory.
    /// </summary>
    public void EnsurePrepareConfig() => Directory.CreateDirectory(ProfileDirectory);

    public override string ToString() => ProfileDirectory;
}
