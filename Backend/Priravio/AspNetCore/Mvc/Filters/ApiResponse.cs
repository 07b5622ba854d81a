using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Priravio.AspNetCore.Mvc.Filters
{
    /// <summary>
    /// A response with a typed payload.
    /// </summary>
    /// <typeparam name="T">The payload type.</typeparam>
    internal class ApiResponse<T> : IApiResponse<T>
    {
        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        public int StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the exception identifier.
        /// </summary>
        /// <value>The exception identifier.</value>
        public string ExceptionId { get; set; }

        /// <summary>
        /// Gets or sets the state of the model.
        /// </summary>
        /// <value>The state of the model.</value>
        public ModelStateDictionary ModelState { get; set; }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>The payload.</value>
        public T Data { get; set; }

        /// <summary>
        /// Explicit implementation lets callers holding only IApiResponse read and write the
        /// payload, while both views share the typed Data property.
        /// </summary>
        object IApiResponse.Data
        {
            get => Data;
            // Setting a value that is not a T throws InvalidCastException; setting null when T is
            // a non-nullable value type throws NullReferenceException.
            set => Data = (T)value;
        }
    }
}
