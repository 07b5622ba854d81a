/*
 * Holds a single NtfsDatabaseState without locking, and GetState returns null until SetState is
 * called.
 */
namespace VeltaZa.Backend.FileSystem.Entities;

internal class NtfsDatabaseStateHolder
{
    private NtfsDatabaseState _state;

	public NtfsDatabaseState GetState()
    {
        return _state;
    }

    public void SetState(NtfsDatabaseState state)
    {
        _state = state;
    }
}
