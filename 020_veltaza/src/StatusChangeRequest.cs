using System;
using System.Threading.Tasks;

internal class StatusChangeRequest
{
	internal readonly BackgroundTaskStatus eval_a;

	internal readonly BackgroundTaskPhase eval_b;

	internal readonly TimeSpan eval_c;

	internal readonly TaskCompletionSource<object> eval_d;

	internal string eval_e;

	public StatusChangeRequest(StatusChangeRequest source, BackgroundTaskPhase trigger)
	{
		eval_a = source.eval_a;
		eval_c = source.eval_c;
		eval_d = source.eval_d;
		eval_b = trigger;
	}

	public StatusChangeRequest(BackgroundTaskStatus targetStatus, TimeSpan timeout, TaskCompletionSource<object> completion)
	{
		eval_a = targetStatus;
		eval_c = timeout;
		eval_d = completion;
	}

	public StatusChangeRequest(BackgroundTaskStatus targetStatus)
	{
		eval_a = targetStatus;
		eval_c = default(TimeSpan);
	}
}
