using System;
using System.Net;

/// <summary>
/// HTTP details for <see cref="ErrorBuilder{T}"/>.
/// </summary>
internal static class ErrorBuilderExtensions
{
    public const string StatusCodeItem = "StatusCode";

    public static ErrorBuilder<T> WithStatusCode<T>(this ErrorBuilder<T> builder, HttpStatusCode statusCode) where T : Exception
    {
        builder.WithItem(StatusCodeItem, (int)statusCode);
        return builder;
    }
}
