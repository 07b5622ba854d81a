#pragma warning disable 1591

internal static class DebugChecks
{
	/// <summary>
	/// Not conditional, so calls stay in every build, though the action is never invoked here.
	/// </summary>
	public static void a(System.Action action)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void a<T>(System.Func<T> getter, string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void a<T>(System.Func<T, object> selector, string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void a<T, TResult>(T value, System.Func<T, TResult> selector, string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void a<T>(System.Action<T> action, string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void a<T1, T2>(System.Action<T1, T2> action, string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void b(string message = null)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void a(string message = null)
	{
	}
}
