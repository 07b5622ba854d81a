namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// The state of the change detection process (FreshlastSnapshot.ChangeDetectState).
/// </summary>
internal class ScanState
{
}
