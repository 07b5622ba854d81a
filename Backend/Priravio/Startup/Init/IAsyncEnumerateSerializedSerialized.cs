using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priravio.Startup.Init;

/// <summary>
/// Component reporting its initialization logs.
/// </summary>
internal interface IInitException {
	/// <summary>
	/// Actual name of the component.
	/// </summary>
	string ComponentName { get; }

	/// <summary>
	/// Initialization logs.
	/// </summary>
	ValueTask<IEnumerable<LogEntry>> GetLogsAsync(UnhandledAsyncException context);
}
