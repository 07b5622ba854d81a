/*
 * Contract for loading a Snapshot synchronously and saving one asynchronously.
 */
using System.Threading.Tasks;

namespace VeltaZa.Data;

interface ISnapshotStore
{
	Snapshot Load();

	Task SaveAsync(Snapshot snapshot);
}
