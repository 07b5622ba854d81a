namespace VeltaZa.Backend.Startup.Database;
#nullable enable

using System.Diagnostics;

/// <summary>
/// PostgreSQL's programs (initdb, pg_ctl, postgres) refuse to run as root. When the back end runs elevated on Linux or
/// macOS, they run as the unprivileged account that owns the server's files (the distribution's "postgres" account):
/// the start goes through the OS's runuser, and the database directory is handed to that account before initdb.
/// On Windows, and for an unprivileged back end, the programs run as the back end's own user.
/// </summary>
internal static class DatabaseProcessUser {
   public const string UserName = "postgres";

   public static bool IsNeeded => !OperatingSystem.IsWindows() && ElevationDetector.IsElevated();

   /// <summary>
   /// Makes <paramref name="startInfo"/> start its program as <see cref="UserName"/> when <see cref="IsNeeded"/>.
   /// </summary>
   public static ProcessStartInfo Apply(ProcessStartInfo startInfo) {
      if (!IsNeeded || startInfo.FileName == "runuser") {
         return startInfo;
      }

      var arguments = startInfo.ArgumentList.ToArray();
      var fileName = startInfo.FileName;
      startInfo.FileName = "runuser";
      startInfo.ArgumentList.Clear();
      startInfo.ArgumentList.Add("-u");
      startInfo.ArgumentList.Add(UserName);
      startInfo.ArgumentList.Add("--");
      startInfo.ArgumentList.Add(fileName);
      foreach (var argument in arguments) {
         startInfo.ArgumentList.Add(argument);
      }
      return startInfo;
   }

   /// <summary>
   /// Hands <paramref name="directory"/> (and all under it) to <see cref="UserName"/> when <see cref="IsNeeded"/>.
   /// </summary>
   public static async Task GrantDirectoryAsync(string directory) {
      if (!IsNeeded) {
         return;
      }

      var startInfo = new ProcessStartInfo("chown") { ArgumentList = { "-R", UserName + ":", directory } };
      var result = await ProcessHelper.RunAsync(startInfo);
      if (result.ExitCode != 0) {
         throw new InvalidOperationException(
            $"Could not hand '{directory}' to the database user '{UserName}': {result.OutputAll}");
      }
   }
}
