using Microsoft.Extensions.Logging;
using System;
using System.Runtime.Serialization;

namespace Priravio.ErrorHandling;

/// <summary>
/// A type of exception that is generally used for common errors that can happen during web processing,
/// like validation, permission and other user-related errors.
/// </summary>
[Serializable]
internal class UserFriendlyException : BusinessException
{
    /// <summary>
    /// The base takes code before message, so arguments are reordered here; these errors log at
    /// Warning unless told otherwise.
    /// </summary>
    public UserFriendlyException(
        string message,
        string? code = null,
        string? details = null,
        Exception? inner = null,
        LogLevel logLevel = LogLevel.Warning)
        : base(code, message, details, inner, logLevel) 
    {
        Details = details;
    }

    /// <summary>
    /// Required for deserializing this Serializable type; the base restores all state.
    /// </summary>
    public UserFriendlyException(SerializationInfo serializationInfo, StreamingContext context)
        : base(serializationInfo, context)
    {
    }
}
