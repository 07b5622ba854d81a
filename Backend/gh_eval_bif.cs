/*
 * Exception type carrying a message and an optional inner exception.
 */
using System;

internal class StoreException : Exception
{
    public StoreException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
}
