/// <summary>
/// Empty hooks whose calls vanish without DEBUG and which the debugger steps through rather than
/// into.
/// </summary>
internal class DebugHooks
{
	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.DebuggerStepThrough]
	public static void b(string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.DebuggerStepThrough]
	public static void eval_a(string message = null)
	{
	}
}
