/*
 * Non-blocking lock contract: TryAcquire reports whether it succeeded, and Release gives the lock
 * back.
 */
namespace VeltaZa;

interface IExclusiveLock
{
	bool TryAcquire();

	void Release();
}
