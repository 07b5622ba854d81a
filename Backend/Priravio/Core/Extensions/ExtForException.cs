/*
 * Exception type thrown by the extension helpers, carrying a message and optionally the failure
 * that caused it.
 */
using System;
using System.Runtime.Serialization;

namespace Priravio.Core.Extensions;

/// <summary>
///     扩展工具包的异常
/// </summary>
internal class ExtForException : Exception
{
	public ExtForException()
	{
	}

	public ExtForException(string message) : base(message)
	{
	}

	/// <summary>
	/// Keeps the underlying failure as InnerException.
	/// </summary>
	public ExtForException(string message, Exception innerException) : base(message, innerException)
	{
	}

	protected ExtForException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
