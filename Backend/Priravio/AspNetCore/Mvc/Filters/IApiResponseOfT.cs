namespace Priravio.AspNetCore.Mvc.Filters
{
    /// <summary>
    /// A response with a typed payload.
    /// </summary>
    /// <typeparam name="T">The payload type.</typeparam>
    internal interface IApiResponse<T> : IApiResponse
    {
        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        /// <value>The payload.</value>
        new T Data { get; set; }
    }
}
