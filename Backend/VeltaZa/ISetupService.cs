/*
 * Runs setup asynchronously and exposes a Completion task that yields the SetupResult.
 */
using System.Threading.Tasks;

namespace VeltaZa;

interface ISetupService
{
	Task<SetupResult> SetupAsync(SetupRequest request, SetupContext context);

	Task<SetupResult> Completion { get; }
}
