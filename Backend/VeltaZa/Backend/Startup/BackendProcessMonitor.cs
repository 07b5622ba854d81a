using System.Diagnostics;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Watches a started back-end process until it exits.
/// </summary>
internal class BackendProcessMonitor(Process process)
{
	public Process Process { get; } = process;

	public bool HasExited => Process.HasExited;
}
