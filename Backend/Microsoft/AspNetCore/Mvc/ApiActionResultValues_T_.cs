namespace Microsoft.AspNetCore.Mvc
{
	using System;

	using Microsoft.AspNetCore.Mvc.ModelBinding;

	/// <summary>
	/// The values an <see cref="ApiActionResult{T}"/> writes: the data, or the outcome of a failed action.
	/// </summary>
	public struct ApiActionResultValues<T>
	{
		/// <summary>
		/// The action's own status: 0 when it succeeded.
		/// </summary>
		public int ActionStatusCode { get; set; }

		/// <summary>
		/// The message of the action's outcome.
		/// </summary>
		public string ActionMessage { get; set; }

		/// <summary>
		/// The error code of a failed action.
		/// </summary>
		public string ErrorCode { get; set; }

		/// <summary>
		/// The exception the action failed with.
		/// </summary>
		public Exception Exception { get; set; }

		/// <summary>
		/// The id under which the exception was logged.
		/// </summary>
		public string ExceptionId { get; set; }

		/// <summary>
		/// The HTTP status code of the response; 0 leaves it as it is.
		/// </summary>
		public int HttpStatusCode { get; set; }

		/// <summary>
		/// The model state of the request.
		/// </summary>
		public ModelStateDictionary ModelState { get; set; }

		/// <summary>
		/// The data of the response.
		/// </summary>
		public T Data { get; set; }
	}
}
