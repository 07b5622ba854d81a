using System.Threading.Tasks;

namespace Priravio.Startup.Init;

/// <summary>
/// Initialize before startup
/// </summary>
internal interface IPreInit {
	/// <summary>Initialization method.</summary>
	Task PreInitAsync(UnhandledAsyncException context);
}
