namespace VeltaZa.Backend.App.AutoStartup;

/// <summary>
/// The snapshots' warehouses StartupModule registers.
/// </summary>
internal class SnapshotWarehouses
{
}
