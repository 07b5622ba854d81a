/*
 * A plain value type holding the fields an API action result is built from. Because it is a
 * struct, assigning it copies all eight properties.
 */
namespace Microsoft.AspNetCore.Mvc
{
    using System;
    using ModelBinding;

    public struct ApiActionResultState<T>
    {
        public ModelStateDictionary ModelState { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public string Key { get; set; }
        public int StatusCode { get; set; }
        public int ErrorCode { get; set; }
        public T Entity { get; set; }
        public string Description { get; set; }
    }
}
