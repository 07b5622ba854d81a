using System.Runtime.CompilerServices;
using System.Threading.Tasks;

/// <summary>
/// An awaitable over a task's result (handed out by <see cref="ResultSource{T}"/>).
/// </summary>
internal readonly struct gh_eval_aai<T>
{
	private readonly Task<T> task;

	public gh_eval_aai(Task<T> task)
	{
		this.task = task;
	}

	public TaskAwaiter<T> GetAwaiter()
	{
		return this.task.GetAwaiter();
	}
}
