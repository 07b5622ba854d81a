/*
 * Handles each entry strictly one after another, then makes one closing call.
 */
namespace VeltaZa.Backend.FileSystem;

using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Contracts;

internal partial class gh_eval_awi : IDisposable
{
	async Task ProcessEntriesAsync(IEnumerable<gh_eval_a3x> entries)
	{
		foreach (var entry in entries)
		{
			await eval_a(entry);
		}
		// Runs once afterwards, even for an empty sequence.
		await eval_b();
	}
}
