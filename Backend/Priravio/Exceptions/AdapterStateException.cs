using System;
using System.Runtime.Serialization;

namespace Priravio.Exceptions;

/// <summary>
///     Raised when a <see cref="PublisherAdapter" /> or a <see cref="SubscriberAdapter" /> is not in a valid state
/// </summary>
internal class AdapterStateException : Exception
{
    /// <summary>
    ///     Initializes an adapter state exception
    /// </summary>
    public AdapterStateException()
    {
    }

    /// <summary>
    ///     Initializes an adapter state exception
    /// </summary>
    /// <param name="message">Exception message</param>
    public AdapterStateException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes an adapter state exception
    /// </summary>
    /// <param name="message">Exception message</param>
    /// <param name="innerException">Inner exception</param>
    public AdapterStateException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    ///     Initializes an adapter state exception from serialized data
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Streaming context</param>
    protected AdapterStateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
