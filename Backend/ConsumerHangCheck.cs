/*
 * Defines the option, key, exception and result types for detecting and reporting hung consumers.
 * The exception types form one chain: ConsumerHangException carries the offending entity and
 * either one inner exception or an array of them. ConsumerHandlerException and the generic
 * ConsumerHangException<T> add to that, the generic one also holding the item being processed.
 * ConsumerPartitionStateException reports a partition that is in the wrong state for an operation.
 */
using System;
using System.Threading.Channels;


#region ConsumerPartitionOption

internal class ConsumerPartitionOption
{
    /// <summary>
    /// By default a full queue makes writers wait rather than drop items, and no backup consumer is
    /// attached, either up front or on timeout.
    /// </summary>
    public ConsumerPartitionOption(int maxQueueLength)
    {
        Mode = BoundedChannelFullMode.Wait;
        MaxQueueLength = maxQueueLength;
        AttachBackupConsumer = false;
        AttachBackupOnTimeout = false;
    }

    public BoundedChannelFullMode Mode { get; set; }

    public int MaxQueueLength { get; set; }

    public bool AttachBackupConsumer { get; set; }

    public bool AttachBackupOnTimeout { get; set; }
}

#endregion

#region ConsumerHangCheck

internal class ConsumerHangCheck
{
    /// <summary>
    /// The key is the literal class name, so renaming the class changes the key's value.
    /// </summary>
    public const string ConsumerHangCheckKey = nameof(ConsumerHangCheck);
}

#endregion

#region ConsumerHangException

internal class ConsumerHangException : Exception
{
    /// <summary>
    /// Entity is the object that was being consumed. InnerExceptions stays null on this path, so
    /// callers reading the array must also check InnerException.
    /// </summary>
    public ConsumerHangException(object entity, string message, Exception innerException = null) : base(message,
        innerException)
    {
        Entity = entity;
    }

    /// <summary>
    /// Exception.InnerException is filled only when the array has exactly one element. With two
    /// failures it is null and both sit in InnerExceptions; with a null array both are null.
    /// </summary>
    public ConsumerHangException(object entity, string message, Exception[] innerExceptions) : base(message,
        innerExceptions?.Length == 1 ? innerExceptions[0] : null)
    {
        Entity = entity;
        InnerExceptions = innerExceptions;
    }

    /// <summary>
    /// This overload leaves Entity null.
    /// </summary>
    public ConsumerHangException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ConsumerHangException(string message, Exception innerException, object entity) : base(message,
        innerException)
    {
        Entity = entity;
    }

    public object Entity { get; }
    public Exception[] InnerExceptions { get; }
}

#endregion

#region ConsumerHangCheckResult<T>

internal class ConsumerHangCheckResult<T>
{
    /// <summary>
    /// Only one of Exception or Exceptions is set, depending on which constructor was used; the
    /// other stays null.
    /// </summary>
    public ConsumerHangCheckResult(T entity, string message, Exception exception = null)
    {
        Entity = entity;
        Message = message;
        Exception = exception;
    }

    public ConsumerHangCheckResult(T entity, string message, Exception[] exceptions = null)
    {
        Entity = entity;
        Message = message;
        Exceptions = exceptions;
    }

    /// <summary>
    /// If an exception occurs, this property will be populated
    /// </summary>
    public Exception Exception { get; }

    public Exception[] Exceptions { get; }

    public T Entity { get; }

    public string Message { get; }
}

#endregion

#region ConsumerHandlerException

internal class ConsumerHandlerException : ConsumerHangException
{
    public ConsumerHandlerException(object entity, string message, Exception[] innerExceptions = null) : base(entity,
        message, innerExceptions)
    {
    }

    public ConsumerHandlerException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ConsumerHandlerException(string message, Exception innerException, object entity) : base(message,
        innerException, entity)
    {
    }
}

#endregion

#region (class) ConsumerHang

internal class ConsumerHangException<T> : ConsumerHandlerException
{
    /// <summary>
    /// Item is the element being handled, kept apart from Entity so both the work item and its
    /// owner can be reported.
    /// </summary>
    public ConsumerHangException(T item, object entity, string message, Exception[] innerExceptions = null) : base(
        entity, message, innerExceptions)
    {
        Item = item;
    }

    public ConsumerHangException(T item, object entity, string message, Exception innerException) : base(message,
        innerException, entity)
    {
        Item = item;
    }

    public T Item { get; }
}

#endregion

#region ConsumerPartitionStateException

internal class ConsumerPartitionStateException : ConsumerHangException
{
    /// <summary>
    /// The cast picks the single-exception base overload, since a bare null would also match the
    /// array overload.
    /// </summary>
    public ConsumerPartitionStateException(string message, object entity) : base(entity, message, (Exception)null)
    {
    }

    public ConsumerPartitionStateException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

#endregion
