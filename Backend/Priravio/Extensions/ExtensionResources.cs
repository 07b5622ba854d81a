namespace Priravio.Extensions;

/// <summary>
/// The base directory the resources of the extensions are taken from (set by the <see cref="ExtensionManager" /> as it scans).
/// </summary>
internal static class ExtensionResources
{
    public static string BaseDirectory { get; private set; } = "";

    public static void SetBaseDirectory(string baseDirectory)
    {
        BaseDirectory = baseDirectory;
    }
}
