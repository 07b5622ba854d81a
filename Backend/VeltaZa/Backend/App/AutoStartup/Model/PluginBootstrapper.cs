namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// All plugin information (FreshlastSnapshot.AllPlugin).
/// </summary>
internal class PluginBootstrapper
{
}
