/*
 * Pairs a task completion source with one awaitable over its task, so one side completes the
 * result and others await it.
 */
using System.Threading.Tasks;

internal class ResultSource<T> where T : class
{
	private readonly TaskCompletionSource<T> completionSource;

	private ResultAwaitable<T> awaitable;

	public ResultSource() : this(new TaskCompletionSource<T>())
	{
	}

	public ResultSource(TaskCompletionSource<T> completionSource)
	{
		this.completionSource = completionSource;
		this.awaitable = new ResultAwaitable<T>(completionSource.Task);
	}

	public TaskCompletionSource<T> GetCompletionSource()
	{
		return this.completionSource;
	}

	public ResultAwaitable<T> GetAwaitable()
	{
		return this.awaitable;
	}

	public void SetResult(T result)
	{
		// TaskCompletionSource throws if the task is already completed, so call this once.
		this.completionSource.SetResult(result);
	}
}
