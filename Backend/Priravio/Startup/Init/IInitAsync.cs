using System.Threading.Tasks;

namespace Priravio.Startup.Init;

/// <summary>
/// Asynchronous initialization
/// </summary>
internal interface IInitAsync {
	/// <summary>Initialization method.</summary>
	Task InitAsync(UnhandledAsyncException context);
}
