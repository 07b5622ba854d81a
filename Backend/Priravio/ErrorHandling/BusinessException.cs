using Microsoft.Extensions.Logging;
using System;
using System.Runtime.Serialization;

namespace Priravio.ErrorHandling;

/// <summary>
/// An exception raised for a business rule that the request breaks; it carries an error code, details
/// and the level it is logged at (a warning by default).
/// </summary>
[Serializable]
internal class BusinessException : Exception, Priravio.Exceptions.LogLevelException
{
    public string? Code { get; set; }

    public string? Details { get; set; }

    public LogLevel LogLevel { get; set; } = LogLevel.Warning;

    public BusinessException(string message)
        : base(message)
    {
    }

    public BusinessException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }

    public BusinessException(
        string? code,
        string? message,
        string? details = null,
        Exception? innerException = null,
        LogLevel logLevel = LogLevel.Warning)
        : base(message, innerException)
    {
        Code = code;
        Details = details;
        LogLevel = logLevel;
    }

    public BusinessException(SerializationInfo serializationInfo, StreamingContext context)
        : base(serializationInfo, context)
    {
    }
}
