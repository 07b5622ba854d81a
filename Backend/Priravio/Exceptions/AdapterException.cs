using System;
using System.Runtime.Serialization;

namespace Priravio.Exceptions;

/// <summary>
///     Raised when something unexpected happens in an adapter operation
/// </summary>
internal class AdapterException : Exception
{
    /// <summary>
    ///     Initializes a Adapter exception
    /// </summary>
    public AdapterException()
    {
    }

    /// <summary>
    ///     Initializes a Adapter exception
    /// </summary>
    /// <param name="message">Exception message</param>
    public AdapterException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes an Adapter exception
    /// </summary>
    /// <param name="message">Exception message</param>
    /// <param name="innerException">Inner exception</param>
    public AdapterException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    ///     Initializes an Adapter exception from serialized data
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Streaming context</param>
    protected AdapterException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
