namespace VeltaZa.Backend.Services;

/// <summary>
/// The back end a self-test run calls (the running one, or one started for the run), with a work directory for the
/// run's files; disposing it ends the run's use of it.
/// </summary>
internal interface ISelfTestTarget : IAsyncDisposable
{
	Uri BaseAddress { get; }

	string WorkDirectory { get; }

	/// <summary>The base address (the name the runner SelfTestRunner calls).</summary>
	Uri GetBaseAddress() => BaseAddress;
}
