/*
 * Extends the base snapshot with runtime environment data. FromFreshlastSnapshot copies the base
 * values across, while the two added properties keep their initializer defaults: the shared
 * RuntimeEnvironmentInfo.Instance and a new RuntimeEnvironmentDynamicInfo for each object.
 */
using VeltaZa.WebApp;

namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// Represents a snapshot of the current fresh performer state.
/// </summary>
internal class FreshlastSnapshotOverride : FreshlastSnapshot
{
    /// <summary>
    /// Runtime configuration information.
    /// </summary>
    public RuntimeEnvironmentInfo RuntimeEnvironment { get; init; } = RuntimeEnvironmentInfo.Instance;

    /// <summary>
    /// Dynamic environment state information.
    /// </summary>
    public RuntimeEnvironmentDynamicInfo EnvironmentState { get; init; } = new();

    /// <summary>
    /// Copies every settable base property one by one, so a property later added to
    /// FreshlastSnapshot stays at its default here until it is listed below; a null snapshot throws
    /// NullReferenceException on the first read.
    /// </summary>
    public static FreshlastSnapshotOverride FromFreshlastSnapshot(FreshlastSnapshot snapshot)
    {
        // Sources, Volumes and Errors are assigned by reference, so the result shares those
        // collections with the original snapshot.
        return new FreshlastSnapshotOverride()
        {
            StartupState = snapshot.StartupState,
            IsFreshInstall = snapshot.IsFreshInstall,
            IsFresh = snapshot.IsFresh,
            FetchState = snapshot.FetchState,
            IndexState = snapshot.IndexState,
            Sources = snapshot.Sources,
            Volumes = snapshot.Volumes,
            IsAllCompleted = snapshot.IsAllCompleted,
            IsCleaningOrOptimizing = snapshot.IsCleaningOrOptimizing,
            IsChangeScanProcessing = snapshot.IsChangeScanProcessing,
            ChangeDetectState = snapshot.ChangeDetectState,
            IsProcessElevated = snapshot.IsProcessElevated,
            OSPlatformName = snapshot.OSPlatformName,
            IsStopping = snapshot.IsStopping,
            ApplicationVersionInfo = snapshot.ApplicationVersionInfo,
            StartupOptionInfo = snapshot.StartupOptionInfo,
            Healthy = snapshot.Healthy,
            AllPlugin = snapshot.AllPlugin,
            Errors = snapshot.Errors,
        };
    }
}
