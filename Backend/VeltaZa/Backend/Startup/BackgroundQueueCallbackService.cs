/*
 * Wraps a supplied TaskCompletionSource and exposes only its Task, so callers can await a
 * RequestStateHolder but cannot complete it.
 */
using System.Threading.Tasks;
using System.Threading.Channels;

namespace VeltaZa.Backend.Startup
{
	internal class RequestStateCompletion
	{
		private TaskCompletionSource<RequestStateHolder> completionSource;

		// Constructors
		public RequestStateCompletion(TaskCompletionSource<RequestStateHolder> value)
		{
			completionSource = value;
		}

		// Properties
		public Task<RequestStateHolder> Task
		{
			get
			{
				// Every read returns the same task object.
				return completionSource.Task;
			}
		}
	}
}
