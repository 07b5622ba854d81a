using System;
using System.Diagnostics;
using System.Threading.Tasks;
using VeltaZa.Core;

[DebuggerDisplay("TaskDescriptor = {TaskDescriptor}, ResultType = {ResultType}")]
internal class gh_eval_be7<TResult> : gh_eval_be9<TResult>, gh_eval_be8
{
	private readonly TaskIdentifier _descriptor;

	private readonly Func<TaskContext, Task<TResult>> _handler;

	private TaskIdentifier[] _dependencies;

	public gh_eval_be7(TaskIdentifier descriptor, Func<TaskContext, Task<TResult>> handler)
	{
		if (string.IsNullOrEmpty(descriptor.TaskId))
		{
			throw new ArgumentNullException("TaskId");
		}
		_descriptor = descriptor;
		_handler = handler ?? throw new ArgumentNullException("handler");
	}

	public gh_eval_be7(string taskId, TaskName taskName, Func<TaskContext, Task<TResult>> handler)
	{
		if (string.IsNullOrEmpty(taskId))
		{
			throw new ArgumentNullException("taskId");
		}
		_descriptor = new TaskIdentifier(taskId, taskName);
		_handler = handler ?? throw new ArgumentNullException("handler");
	}

	public Type eval_pb()
	{
		return typeof(TResult);
	}

	public TaskIdentifier[] eval_pc()
	{
		return _dependencies;
	}

	public void SetDependencies(TaskIdentifier[] dependencies)
	{
		_dependencies = dependencies;
	}

	public TaskIdentifier eval_pd()
	{
		return _descriptor;
	}

	public Task eval_pe(TaskContext context)
	{
		return _handler(context);
	}
}
