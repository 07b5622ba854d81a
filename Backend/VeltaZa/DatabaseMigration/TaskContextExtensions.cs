using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace VeltaZa.DatabaseMigration;

/// <summary>
/// Awaiting without coming back to the caller's synchronization context.
/// </summary>
static class TaskContextExtensions
{
	public static ConfiguredTaskAwaitable<T> AnyContext<T>(this Task<T> task) => task.ConfigureAwait(false);
}
