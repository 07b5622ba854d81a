/*
 * Synchronization state numbered 0 to 2: none, pending, then done.
 */
namespace VeltaZa;

enum SyncState
{
	None    = 0,
	Pending = 1,
	Done    = 2
}
