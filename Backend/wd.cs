using System.Threading;

/// <summary>
/// Helpers for event fields.
/// </summary>
internal static class EventFieldHelper
{
	/// <summary>
	/// Removes every handler of an event field, atomically.
	/// </summary>
	public static void ClearHandlers<T>(ref T handlers) where T : class
	{
		Interlocked.Exchange(ref handlers, null);
	}
}
