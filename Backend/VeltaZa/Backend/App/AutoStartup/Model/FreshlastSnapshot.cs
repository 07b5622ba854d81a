using System.Diagnostics;
using VeltaZa.Backend.Startup;
using VeltaZa.WebApp;

namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// Represents a snapshot of the current fresh performer state.
/// </summary>
internal class FreshlastSnapshot
{
    /// <summary>
    /// Gets or sets the current startup state.
    /// </summary>
    public StartupState StartupState { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a fresh install is required.
    /// </summary>
    public bool IsFreshInstall { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the performer is fresh.
    /// </summary>
    public bool IsFresh { get; set; }

    /// <summary>
    /// Gets or sets the state of the current fetching process.
    /// </summary>
    public FetchState? FetchState { get; set; }

    /// <summary>
    /// Gets or sets the state of the current indexing process.
    /// </summary>
    public IndexState? IndexState { get; set; }

    /// <summary>
    /// Gets or sets the configured fresh sources.
    /// </summary>
    public IReadOnlyCollection<FreshSource>? Sources { get; set; }

    /// <summary>
    /// Gets or sets the available volumes.
    /// </summary>
    public IEnumerable<Volume>? Volumes { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether all processes are completed.
    /// </summary>
    public bool IsAllCompleted { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the system is cleaning or optimizing indexes.
    /// </summary>
    public bool IsCleaningOrOptimizing { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether change scan processing is in progress.
    /// </summary>
    public bool IsChangeScanProcessing { get; set; }

    /// <summary>
    /// Gets or sets the state of the change detection process.
    /// </summary>
    public ScanState? ChangeDetectState { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the process has elevated privileges.
    /// </summary>
    public bool IsProcessElevated { get; set; }

    /// <summary>
    /// Gets or sets the OS platform name.
    /// </summary>
    public string? OSPlatformName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the process is stopping.
    /// </summary>
    public bool IsStopping { get; set; }
    
    /// <summary>
    /// Gets or sets the application version information.
    /// </summary>
    public FileVersionInfo? ApplicationVersionInfo { get; set; }

    /// <summary>
    /// Gets or sets the startup option information.
    /// </summary>
    public StartupOption? StartupOptionInfo { get; set; }

    /// <summary>
    /// Gets or sets the health check results.
    /// </summary>
    public Healthy? Healthy { get; set; }

    /// <summary>
    /// Gets or sets all plugin information.
    /// </summary>
    public PluginBootstrapper? AllPlugin { get; set; }

    /// <summary>
    /// Gets or sets the list of errors.
    /// </summary>
    public IList<string>? Errors { get; set; }
    
    /// <inheritdoc />
    public override string ToString()
        => $"{{ IsFreshInstall = {IsFreshInstall}, IsFresh = {IsFresh}," +
           $" volumes = {Volumes},";
}
