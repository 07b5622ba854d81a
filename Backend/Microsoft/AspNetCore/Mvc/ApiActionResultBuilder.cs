/*
 * Collects the fields of an ApiActionResultState<T> through chained calls and turns them into an
 * ApiActionResult<T>, either with Build or by implicit conversion. Each With method writes into
 * the single state value the builder holds and returns the same builder. A later call therefore
 * overwrites any field an earlier call set. The error overloads funnel into two core methods:
 * WithError defaults the status to 500, and WithErrorCode defaults the error code to 1 and the
 * status to 400.
 */
#pragma warning disable 1591

namespace Microsoft.AspNetCore.Mvc
{
    using System;
    using ModelBinding;

    internal class ApiActionResultBuilder<T>
    {
        protected readonly ControllerContext _context;
        /// <summary>
        /// This mutable struct is held in a field, so the property setters below change the
        /// builder's own copy rather than a temporary one.
        /// </summary>
        private ApiActionResultState<T> _result;

        public ApiActionResultBuilder(ControllerContext context)
        {
            _context = context;
            // The model state defaults to the controller's own dictionary, so validation errors
            // are carried even if no ModelStateDictionary is passed later. The second constructor
            // uses a given dictionary instead.
            _result = new ApiActionResultState<T> { ModelState = context.ModelState };
        }
        public ApiActionResultBuilder(ControllerContext context, ModelStateDictionary modelState)
        {
            _context = context;
            _result = new ApiActionResultState<T> { ModelState = modelState };
        }

        public ApiActionResultBuilder<T> WithEntity(T entity)
        {
            _result.Entity = entity;
            return this;
        }
        public ApiActionResultBuilder<T> WithStatusCode(int statusCode)
        {
            _result.StatusCode = statusCode;
            return this;
        }
        public ApiActionResultBuilder<T> WithMessage(string messageContent)
        {
            _result.Message = messageContent;
            return this;
        }
        public ApiActionResultBuilder<T> WithError(Exception exception)
        {
            return this.WithError(null, exception, 500);
        }
        public ApiActionResultBuilder<T> WithError(int statusCode, Exception exception)
        {
            return this.WithError(null, exception, statusCode);
        }
        public ApiActionResultBuilder<T> WithError(string messageContent)
        {
            return this.WithError(messageContent, null, 500);
        }
        /// <summary>
        /// Every WithError overload ends here. A null message or exception still overwrites a value
        /// set by an earlier call, so WithError(exception) clears any message from WithMessage.
        /// </summary>
        public ApiActionResultBuilder<T> WithError(string messageContent, Exception exception, int statusCode = 500)
        {
            _result.Message = messageContent;
            _result.Exception = exception;
            _result.StatusCode = statusCode;
            return this;
        }

        public ApiActionResultBuilder<T> WithKey(string key)
        {
            _result.Key = key;
            return this;
        }
        public ApiActionResultBuilder<T> WithErrorCode(int errorCode = 1)
        {
            return this.WithErrorCode(errorCode, 400);
        }
        /// <summary>
        /// The message is set first, and the core overload then sets the error code and status 400.
        /// </summary>
        public ApiActionResultBuilder<T> WithErrorCode(string messageContent, int errorCode = 1)
        {
            _result.Message = messageContent;
            return this.WithErrorCode(errorCode, 400);
        }
        public ApiActionResultBuilder<T> WithErrorCode(string messageContent, Exception exception, int errorCode = 1)
        {
            _result.Message = messageContent;
            _result.Exception = exception;
            return this.WithErrorCode(errorCode, 400);
        }
        public ApiActionResultBuilder<T> WithErrorCode(Exception exception, int errorCode = 1)
        {
            _result.Exception = exception;
            return this.WithErrorCode(errorCode, 400);
        }

        /// <summary>
        /// This replaces the model state chosen in the constructor with the given dictionary.
        /// </summary>
        public ApiActionResultBuilder<T> WithErrorCode(string messageContent, ModelStateDictionary modelState, int errorCode = 1)
        {
            _result.Message = messageContent;
            _result.ModelState = modelState;
            return this.WithErrorCode(errorCode, 400);
        }
        public ApiActionResultBuilder<T> WithErrorCode(ModelStateDictionary modelState, int errorCode = 1)
        {
            _result.ModelState = modelState;
            return this.WithErrorCode(errorCode, 400);
        }

        /// <summary>
        /// Every other WithErrorCode overload calls this one with status 400. For example,
        /// WithErrorCode(modelState) results in ErrorCode 1 and StatusCode 400, while this overload
        /// lets the caller pick both codes.
        /// </summary>
        public ApiActionResultBuilder<T> WithErrorCode(int errorCode, int statusCode)
        {
            _result.ErrorCode = errorCode;
            _result.StatusCode = statusCode;

            return this;
        }

        /// <summary>
        /// This lets an action declared to return ApiActionResult&lt;T&gt; return the builder chain
        /// directly.
        /// </summary>
        public static implicit operator ApiActionResult<T>(ApiActionResultBuilder<T> builder)
        {
            return builder.Build();
        }

        public ApiActionResult<T> Build()
        {
            // The in modifier passes the struct by readonly reference, so no copy is made at the
            // call.
            return new ApiActionResult<T>(in _result);
        }
    }
}
