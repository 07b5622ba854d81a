using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Priravio.AspNetCore.Mvc.Filters
{
    /// <summary>
    /// A response with an untyped payload.
    /// </summary>
    internal interface IApiResponse
    {
        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        int StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        string Code { get; set; }

        /// <summary>
        /// Gets or sets the exception identifier.
        /// </summary>
        /// <value>The exception identifier.</value>
        string ExceptionId { get; set; }

        /// <summary>
        /// Gets or sets the state of the model.
        /// </summary>
        /// <value>The state of the model.</value>
        ModelStateDictionary ModelState { get; set; }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>The payload.</value>
        object Data { get; set; }
    }
}
