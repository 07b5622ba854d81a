/*
 * Defines a resolve exception and a generic variant that also carries a list of related items.
 * Both can be built with or without an inner exception.
 */
using System;
using System.Collections.Generic;

namespace VeltaZa.FileSystem;

internal class ResolveException : Exception
{
    public ResolveException(string message) : base(message)
    {
    }

    public ResolveException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

internal class ResolveException<T> : ResolveException
{
    public IList<T> Value { get; set; }

    public ResolveException(List<T> items, string message) : base(message)
    {
        Value = items;
    }

    public ResolveException(IList<T> items, string message, Exception innerException) : base(
        message, innerException)
    {
        Value = items;
    }
}
