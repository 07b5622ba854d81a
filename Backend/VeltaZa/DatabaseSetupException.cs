/*
 * Internal serializable exception type with the standard constructors: no argument, a message, or
 * a message plus an inner cause.
 */
using System.Runtime.Serialization;

namespace VeltaZa;

[Serializable]
internal class DatabaseSetupException : Exception
{
    public DatabaseSetupException()
    {
    }

    public DatabaseSetupException(string? message) : base(message)
    {
    }

    public DatabaseSetupException(string? message, Exception? inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Rebuilds the exception from serialized data through the base class.
    /// </summary>
    protected DatabaseSetupException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
