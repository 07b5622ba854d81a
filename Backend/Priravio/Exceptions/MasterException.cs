#nullable enable
using System;
using System.Runtime.Serialization;

namespace Priravio.Exceptions;

/// <summary>
///     Marks an exception as base exception
/// </summary>
internal class MasterException : Exception
{
    /// <summary>
    ///     Initializes a Master exception
    /// </summary>
    public MasterException()
    {
    }

    /// <summary>
    ///     Initializes a Master exception
    /// </summary>
    /// <param name="message">Exception message</param>
    public MasterException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a Master exception
    /// </summary>
    /// <param name="message">Exception message</param>
    /// <param name="innerException">Inner exception</param>
    public MasterException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    ///     Initializes a Master exception from serialized data
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Streaming context</param>
    protected MasterException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
