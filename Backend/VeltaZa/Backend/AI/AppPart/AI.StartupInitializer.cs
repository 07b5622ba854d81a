/*
 * Initializes the AI engine host; Initialize runs synchronously before the returned task
 * completes.
 */
using System.Threading.Tasks;
using Priravio.Startup.Init;

namespace VeltaZa.Backend.AI.AppPart
{
	internal class AIStartupInitializer : IStartupInitializer
	{
		public async Task InitializeAsync(AIEngineHost host)
		{
			host.Initialize();
		}
	}
}
