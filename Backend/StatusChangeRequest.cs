/*
 * Carries a request to move a background task to a target status, with an optional timeout and a
 * completion source the requester can await.
 */
using System;
using System.Threading.Tasks;

internal class StatusChangeRequest
{
	internal readonly BackgroundTaskStatus TargetStatus;

	internal readonly BackgroundTaskPhase Phase;

	internal readonly TimeSpan Timeout;

	internal readonly TaskCompletionSource<object> Completion;

	internal string Reason;

	/// <summary>
	/// Copies target, timeout and completion from source but takes the given phase; Reason is not
	/// copied, so it starts null.
	/// </summary>
	public StatusChangeRequest(StatusChangeRequest source, BackgroundTaskPhase trigger)
	{
		TargetStatus = source.TargetStatus;
		Timeout = source.Timeout;
		Completion = source.Completion;
		Phase = trigger;
	}

	public StatusChangeRequest(BackgroundTaskStatus targetStatus, TimeSpan timeout, TaskCompletionSource<object> completion)
	{
		TargetStatus = targetStatus;
		Timeout = timeout;
		Completion = completion;
	}

	/// <summary>
	/// No completion source is given, so Completion stays null, Timeout is zero and Phase keeps its
	/// default.
	/// </summary>
	public StatusChangeRequest(BackgroundTaskStatus targetStatus)
	{
		TargetStatus = targetStatus;
		Timeout = default(TimeSpan);
	}
}
