namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// The state of the current fetching process (FreshlastSnapshot.FetchState).
/// </summary>
internal class FetchState
{
}
