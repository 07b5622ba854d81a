using Microsoft.AspNetCore.Mvc;

namespace Priravio.AspNetCore.Mvc.Conventions.Http;

/// <summary>
/// Answers an app-service action's data as <see cref="ApiActionResult{T}"/>.
/// </summary>
internal class ResponseContent<T> : IResponseContent<T>
{
    public ApiActionResult<T> Create(T data, int httpStatusCode)
    {
        var values = new ApiActionResultValues<T>
        {
            Data = data,
            HttpStatusCode = httpStatusCode
        };
        return new ApiActionResult<T>(in values);
    }
}
