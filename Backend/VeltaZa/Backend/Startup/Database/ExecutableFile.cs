namespace VeltaZa.Backend.Startup.Database;
#nullable enable

/// <summary>
/// File names of programs on this system.
/// </summary>
internal static class ExecutableFile {
   /// <summary>
   /// The file name of the program <paramref name="name"/>: with ".exe" on Windows, as it is elsewhere.
   /// </summary>
   public static string GetName(string name) {
      return OperatingSystem.IsWindows() && !name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name + ".exe" : name;
   }
}
