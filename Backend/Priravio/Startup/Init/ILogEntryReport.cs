using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priravio.Startup.Init;
/// <summary>
/// Component logging.
/// </summary>
internal interface ILogChannel {
	/// <summary>
	/// Name identifying the channel whose entries GetLogsAsync returns.
	/// </summary>
	string Name { get; }
	/// <summary>
	/// Get log entries.
	/// </summary>
	ValueTask<IEnumerable<LogChannelEntry>> GetLogsAsync(UnhandledAsyncException context);
}
