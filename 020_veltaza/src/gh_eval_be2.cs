using System;
using System.Threading.Tasks;

internal class StatusChangeRequest
{
	internal readonly gh_eval_be3 TargetStatus;

	internal readonly gh_eval_be1 Trigger;

	internal readonly TimeSpan Timeout;

	internal readonly TaskCompletionSource<object> Completion;

	internal string Message;

	public StatusChangeRequest(StatusChangeRequest source, gh_eval_be1 trigger)
	{
		TargetStatus = source.TargetStatus;
		Timeout = source.Timeout;
		Completion = source.Completion;
		Trigger = trigger;
	}

	public StatusChangeRequest(gh_eval_be3 targetStatus, TimeSpan timeout, TaskCompletionSource<object> completion)
	{
		TargetStatus = targetStatus;
		Timeout = timeout;
		Completion = completion;
	}

	public StatusChangeRequest(gh_eval_be3 targetStatus)
	{
		TargetStatus = targetStatus;
		Timeout = default(TimeSpan);
	}
}
