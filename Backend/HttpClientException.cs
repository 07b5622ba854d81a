/*
 * Defines a parameterless exception type carrying no message or inner exception.
 */
using System;

internal class HttpClientException : Exception
{
    public HttpClientException()
    {
    }
}
