/*
 * Exception for mapping failures, offering the usual constructor set: empty, message, and message
 * with inner exception.
 */
using System;

internal class MappingException : Exception
{
    public MappingException()
    {
    }

    public MappingException(string message) : base(message)
    {
    }

    public MappingException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Runtime hook for rebuilding the exception from serialized data.
    /// </summary>
    public MappingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
