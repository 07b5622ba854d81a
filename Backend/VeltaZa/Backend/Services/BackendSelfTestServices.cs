/*
 * Holds a running backend's base address and a scratch directory for self-tests, and deletes that
 * directory with all its contents on disposal.
 */
namespace VeltaZa.Backend.Services;

internal sealed class LiveSelfTestTarget(Uri baseAddress, string workDirectory) : ISelfTestTarget, IAsyncDisposable
{
	public Uri BaseAddress => baseAddress;
	public string WorkDirectory => workDirectory;

	public ValueTask DisposeAsync()
	{
		DeleteWorkDirectory(workDirectory);
		return ValueTask.CompletedTask;
	}

	private static void DeleteWorkDirectory(string path)
	{
		if (!Directory.Exists(path))
		{
			return;
		}

		// Any exception from the recursive delete is discarded, so a locked or already removed
		// directory does not make disposal throw.
		try
		{
			Directory.Delete(path, true);
		}
		catch
		{
		}
	}
}
