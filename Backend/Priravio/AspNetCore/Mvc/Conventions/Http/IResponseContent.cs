using Microsoft.AspNetCore.Mvc;

namespace Priravio.AspNetCore.Mvc.Conventions.Http;

/// <summary>
/// The response of an app-service action whose data is of type <typeparamref name="T"/>.
/// </summary>
internal interface IResponseContent<T>
{
    /// <summary>The result answering with <paramref name="data"/>; a status code of 0 leaves the response's status.</summary>
    ApiActionResult<T> Create(T data, int httpStatusCode);
}
