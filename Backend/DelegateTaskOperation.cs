/*
 * Wraps an async delegate as a task operation with a fixed identifier and result type. Both
 * constructors reject a null or empty task id and a null handler. Dependencies are set afterwards
 * through SetDependencies and stay null until then. ExecuteAsync invokes the delegate with the
 * given context and returns its Task<TResult> typed as a plain Task, while GetResultType reports
 * TResult.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using VeltaZa.Core;

[DebuggerDisplay("TaskDescriptor = {TaskDescriptor}, ResultType = {ResultType}")]
internal class DelegateTaskOperation<TResult> : IResultTaskOperation<TResult>, ITaskOperation
{
	private readonly TaskIdentifier _descriptor;

	private readonly Func<TaskContext, Task<TResult>> _handler;

	private TaskIdentifier[] _dependencies;

	public DelegateTaskOperation(TaskIdentifier descriptor, Func<TaskContext, Task<TResult>> handler)
	{
		// The id inside the descriptor is checked, so a descriptor with a null or empty TaskId
		// fails at construction rather than later.
		if (string.IsNullOrEmpty(descriptor.TaskId))
		{
			throw new ArgumentNullException("TaskId");
		}
		_descriptor = descriptor;
		_handler = handler ?? throw new ArgumentNullException("handler");
	}

	public DelegateTaskOperation(string taskId, TaskName taskName, Func<TaskContext, Task<TResult>> handler)
	{
		if (string.IsNullOrEmpty(taskId))
		{
			throw new ArgumentNullException("taskId");
		}
		// The descriptor is built here from the id and name, so both constructors end up with the
		// same stored shape.
		_descriptor = new TaskIdentifier(taskId, taskName);
		_handler = handler ?? throw new ArgumentNullException("handler");
	}

	public Type GetResultType()
	{
		return typeof(TResult);
	}

	public TaskIdentifier[] GetDependencies()
	{
		return _dependencies;
	}

	public void SetDependencies(TaskIdentifier[] dependencies)
	{
		_dependencies = dependencies;
	}

	public TaskIdentifier GetTaskDescriptor()
	{
		return _descriptor;
	}

	public Task ExecuteAsync(TaskContext context)
	{
		return _handler(context);
	}
}
