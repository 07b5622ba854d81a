namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// The health check results (FreshlastSnapshot.Healthy).
/// </summary>
internal class Healthy
{
}
