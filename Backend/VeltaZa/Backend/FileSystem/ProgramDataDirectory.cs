using System;
using System.IO;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The folder of the program's own data (<c>ProgramDataDirectory</c>): the profile directory (index, database, logs). The watcher's
/// ignore check <see cref="FileSystemChangeIgnoreRules"/> leaves out the changes under it.
/// </summary>
internal static class ProgramDataDirectory
{
    public static string GetPath()
    {
        var profile = EnvironmentInfo.ProfileDirectory?.Path;
        if (string.IsNullOrEmpty(profile))
        {
            profile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Profile-Default");
        }

        return Path.TrimEndingDirectorySeparator(Path.GetFullPath(profile)) + Path.DirectorySeparatorChar;
    }
}
