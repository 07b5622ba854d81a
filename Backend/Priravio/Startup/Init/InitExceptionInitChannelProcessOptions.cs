namespace Priravio.Startup.Init;

/// <summary>
/// Component initialization result.
/// </summary>
internal enum InitResult {
	/// <summary>
	/// Success.
	/// </summary>
	Success,
	/// <summary>
	/// Failure.
	/// </summary>
	Failure,

	/// <summary>
	/// Not applicable.
	/// </summary>
	NotApplicable,

	/// <summary>
	/// Pending.
	/// </summary>
	Pending
}
