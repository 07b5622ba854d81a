using System;
using System.Diagnostics;
using System.Threading.Tasks;

[DebuggerDisplay("TaskDescriptor = {TaskDescriptor}, ResultType = {ResultType}")]
internal class gh_eval_be7<TResult> : gh_eval_be9<TResult>, gh_eval_be8
{
	private readonly gh_eval_bfo _descriptor;

	private readonly Func<gh_eval_bet, Task<TResult>> _handler;

	private gh_eval_bfo[] _dependencies;

	public gh_eval_be7(gh_eval_bfo descriptor, Func<gh_eval_bet, Task<TResult>> handler)
	{
		if (string.IsNullOrEmpty(descriptor.TaskId))
		{
			throw new ArgumentNullException("TaskId");
		}
		_descriptor = descriptor;
		_handler = handler ?? throw new ArgumentNullException("handler");
	}

	public gh_eval_be7(string taskId, gh_eval_bfp taskName, Func<gh_eval_bet, Task<TResult>> handler)
	{
		if (string.IsNullOrEmpty(taskId))
		{
			throw new ArgumentNullException("taskId");
		}
		_descriptor = new gh_eval_bfo(taskId, taskName);
		_handler = handler ?? throw new ArgumentNullException("handler");
	}

	public Type eval_pb()
	{
		return typeof(TResult);
	}

	public gh_eval_bfo[] eval_pc()
	{
		return _dependencies;
	}

	public void SetDependencies(gh_eval_bfo[] dependencies)
	{
		_dependencies = dependencies;
	}

	public gh_eval_bfo eval_pd()
	{
		return _descriptor;
	}

	public Task eval_pe(gh_eval_bet context)
	{
		return _handler(context);
	}
}
