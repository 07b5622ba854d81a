using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Priravio.Startup.Init;

/// <summary>
/// Initialize with parameters
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Access)]
internal interface IInitWithParameters<TParameters>
 where TParameters : InitParameters { /// <summary>Configures this service</summary>
	/// <summary>
	/// Called with parameters whose type must derive from InitParameters.
	/// </summary>
	Task ConfigureAsync(TParameters parameters);
}
