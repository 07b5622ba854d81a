using System.Threading.Tasks;

internal class ResultSource<T> where T : class
{
	private readonly TaskCompletionSource<T> completionSource;

	private gh_eval_aai<T> awaitable;

	public ResultSource() : this(new TaskCompletionSource<T>())
	{
	}

	public ResultSource(TaskCompletionSource<T> completionSource)
	{
		this.completionSource = completionSource;
		this.awaitable = new gh_eval_aai<T>(completionSource.Task);
	}

	public TaskCompletionSource<T> GetCompletionSource()
	{
		return this.completionSource;
	}

	public gh_eval_aai<T> GetAwaitable()
	{
		return this.awaitable;
	}

	public void SetResult(T result)
	{
		this.completionSource.SetResult(result);
	}
}
