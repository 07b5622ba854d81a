namespace Priravio.AspNetCore.Mvc.Filters
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;

	using Priravio.Components.ModelBinding;

	using Priravio.ErrorHandling;

	/// <summary>
	/// Provides a mechanism wrap exceptions thrown in web apis so they can provide
	/// more context and human readable / helpful error data to the client.
	/// </summary>
	[Serializable]
	internal class ApiErrorObject
	{
		/// <summary>
		/// An empty error object, to read one back from an answer (ApiRequestExecutor).
		/// </summary>
		public ApiErrorObject() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ApiErrorObject" /> class.
		/// </summary>
		/// <param name="exception">The exception.</param>
		public ApiErrorObject(Exception exception)
			: this(exception, exception.GetExceptionExtraInfo(true)) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ApiErrorObject" /> class.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <param name="extraInfo">The extra info.</param>
		public ApiErrorObject(Exception exception, ExceptionExtraInfo extraInfo)
		{
			var actionError = new ApiError { Message = exception.Message };
			var error = Error = actionError;
			if (extraInfo != null)
			{
				error.Severity = extraInfo.Severity;
				if (!String.IsNullOrEmpty(extraInfo.CustomErrorMessage))
					error.Message = extraInfo.CustomErrorMessage;
				if (!String.IsNullOrEmpty(extraInfo.ErrorCode))
					error.Code = extraInfo.ErrorCode;
				if (!String.IsNullOrEmpty(extraInfo.ExceptionId))
					error.ExceptionId = extraInfo.ExceptionId;
				error.Items = extraInfo.Items;
				error.CustomData = extraInfo.CustomData;
				var modelState = extraInfo.ModelState;
				if (modelState != null && modelState.Count > 0 && !modelState.IsValid)
					error.ModelState = modelState;
			}
			else
			{
				if (exception is ValidationException ve)
				{
					error.Severity = ExceptionSeverity.Warning;
					var result = ve.ValidationResult;
					var modelState = Error.ModelState = new ModelStateDictionary();
					foreach (var member in result.MemberNames)
						modelState.AddModelError(member, result.ErrorMessage);
				}
			}
			Stack = exception.ToString();
		}

		/// <summary>
		/// The error object.
		/// </summary>
		public ApiError Error { get; set; }

		/// <summary>
		/// The stack trace (ToString of the exception).
		/// </summary>
		public string Stack { get; set; }
	}

	/// <summary>
	/// The core error data for the <see cref="ApiErrorObject" />.
	/// </summary>
	[Serializable]
	internal class ApiError
	{
		/// <summary>
		/// Gets or sets the error message that exists on the exception or the overridden version
		/// from a <see cref="ExceptionHandlerAttribute" /> or any other custom implementation.
		/// This is commonly used when returning data to the user.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Gets or sets an optional error code that is assigned to the exception. This is used to look up localized messages
		/// so that we do not have to tell a user what a foreign key violation is, but what needs
		/// to be provided by them. Similar to an HRESULT.
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// Gets or sets an optional unique identifier for tracing exceptions.
		/// </summary>
		public string ExceptionId { get; set; }

		/// <summary>
		/// Gets or sets an exception's security severity level.
		/// </summary>
		public ExceptionSeverity Severity { get; set; }

		/// <summary>
		/// Gets or sets the optional model state.
		/// </summary>
		public ModelStateDictionary ModelState { get; set; }

		/// <summary>
		/// Gets or sets arbitrary user defined items in a dictionary.
		/// </summary>
		public IDictionary<object, object> Items { get; set; }

		/// <summary>
		/// Gets or sets arbitrary user defined data to provide to consumers.
		/// </summary>
		public object CustomData { get; set; }
	}
}
