using System.Diagnostics;
using System.Reflection;

internal static class AssemblyVersionExtensions
{
  /// <summary>
  /// Gets the version number.
  /// </summary>
  /// <returns>Returns a string representation of the version number.</returns>
  public static string GetFileVersion(this Assembly assembly)
  {
    // Reads the file's version resource, which can differ from the assembly version.
    return FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
  }
}
