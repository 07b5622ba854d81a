namespace Microsoft.AspNetCore.Mvc
{
	using System;

	using Microsoft.AspNetCore.Mvc.ModelBinding;

	/// <summary>
	/// The values an <see cref="ApiActionResult{T}"/> answers with: its data, or the status, message and error of a failed action.
	/// </summary>
	public struct ApiActionResultValues<T>
	{
		public T Data { get; set; }

		public int ActionStatusCode { get; set; }

		public string ActionMessage { get; set; }

		public string ErrorCode { get; set; }

		public Exception Exception { get; set; }

		public string ExceptionId { get; set; }

		public int HttpStatusCode { get; set; }

		public ModelStateDictionary ModelState { get; set; }
	}
}
