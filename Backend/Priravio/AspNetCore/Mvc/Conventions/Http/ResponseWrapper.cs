using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;

namespace Priravio.AspNetCore.Mvc.Conventions.Http;

/// <summary>
/// Wraps the data an app-service action returned into <see cref="ApiActionResult{T}"/> of the action's declared type
/// (through <see cref="IResponseContent{T}"/> of the request's services).
/// </summary>
internal class ResponseWrapper
{
    private static readonly ConcurrentDictionary<Type, MethodInfo> CreateMethods = new();

    private readonly ResponseContextAccessor contextAccessor;

    public ResponseWrapper(ResponseContextAccessor contextAccessor)
    {
        this.contextAccessor = contextAccessor;
    }

    public IActionResult Wrap(object? data, Type declaredType, int? httpStatusCode)
    {
        var contentType = typeof(IResponseContent<>).MakeGenericType(declaredType);
        var content = contextAccessor.HttpContext.RequestServices.GetRequiredService(contentType);
        var create = CreateMethods.GetOrAdd(contentType, type => type.GetMethod(nameof(IResponseContent<object>.Create))!);
        return (IActionResult)create.Invoke(content, [data, httpStatusCode ?? 0])!;
    }
}
