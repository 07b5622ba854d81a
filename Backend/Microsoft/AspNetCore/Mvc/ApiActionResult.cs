namespace Microsoft.AspNetCore.Mvc
{
	/// <summary>
	/// Builds the results of the API actions.
	/// </summary>
	public static class ApiActionResult
	{
		/// <summary>
		/// The action was done; nothing to answer with.
		/// </summary>
		public static ApiActionResult<object> Success()
		{
			return new ApiActionResult<object>(new ApiActionResultValues<object>());
		}

		/// <summary>
		/// The action was done; answers with <paramref name="data"/>.
		/// </summary>
		public static ApiActionResult<T> Success<T>(T data)
		{
			return new ApiActionResult<T>(new ApiActionResultValues<T> { Data = data });
		}

		/// <summary>
		/// The action was refused (bad request), with the reason.
		/// </summary>
		public static ApiActionResult<object> Failed(string message = null)
		{
			return new ApiActionResult<object>(new ApiActionResultValues<object>
			{
				ActionStatusCode = 1,
				ActionMessage = message,
				HttpStatusCode = 400
			});
		}

		/// <summary>
		/// The action was refused (bad request), with the reason; answers with <paramref name="data"/>.
		/// </summary>
		public static ApiActionResult<T> Failed<T>(T data, string message = null)
		{
			return new ApiActionResult<T>(new ApiActionResultValues<T>
			{
				Data = data,
				ActionStatusCode = 1,
				ActionMessage = message,
				HttpStatusCode = 400
			});
		}
	}
}
