using System.Threading.Tasks;

namespace Priravio.Startup.Init;

/// <summary>
/// Initialize after the main initialization
/// </summary>
internal interface IPostInit {
	/// <summary>Initialization method.</summary>
	Task AfterInitAsync(UnhandledAsyncException context);
}
