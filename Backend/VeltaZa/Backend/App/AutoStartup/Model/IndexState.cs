namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// The state of the current indexing process (FreshlastSnapshot.IndexState).
/// </summary>
internal class IndexState
{
}
