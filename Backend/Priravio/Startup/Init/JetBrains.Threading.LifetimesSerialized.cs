using JetBrains.Annotations;

namespace Priravio.Startup.Init;

/// <summary>
/// Initialize at startup
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Access)]
internal interface IInit { /// <summary>Component initialization</summary>
	void b5(UnhandledAsyncException context);
}
