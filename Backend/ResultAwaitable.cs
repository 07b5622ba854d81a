using System.Runtime.CompilerServices;
using System.Threading.Tasks;

/// <summary>
/// An awaitable over a task's result (handed out by <see cref="ResultSource{T}"/>).
/// </summary>
internal readonly struct ResultAwaitable<T>
{
	private readonly Task<T> task;

	public ResultAwaitable(Task<T> task)
	{
		this.task = task;
	}

	public TaskAwaiter<T> GetAwaiter()
	{
		return this.task.GetAwaiter();
	}
}
