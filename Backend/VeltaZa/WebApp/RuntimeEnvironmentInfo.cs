using System.Runtime;
using System.Runtime.InteropServices;

namespace VeltaZa.WebApp;

/// <summary>
/// Facts about the machine and runtime the back end runs on, as the web app is told them.
/// </summary>
public class RuntimeEnvironmentInfo
{
    public static RuntimeEnvironmentInfo Instance { get; } = new();

    public string OSArchitecture { get; } = RuntimeInformation.OSArchitecture.ToString();

    public string PlatformName { get; } = OperatingSystem.IsWindows() ? "Windows" : OperatingSystem.IsMacOS() ? "macOS" : OperatingSystem.IsLinux() ? "Linux" : "Unknown";

    public string RuntimeIdentifier { get; } = RuntimeInformation.RuntimeIdentifier;

    public bool IsInContainer { get; } = ContainerDetector.IsRunningInContainer();

    public string Version { get; } = typeof(RuntimeEnvironmentInfo).Assembly.GetName().Version?.ToString();

    public string SystemVersion { get; } = Environment.OSVersion.VersionString;

    public bool IsServerGC { get; } = GCSettings.IsServerGC;
}
