using System;
using Microsoft.Extensions.Logging;

/// <summary>
/// Logging helpers for exceptions.
/// </summary>
internal static class gh_eval_yd
{
	/// <summary>
	/// Logs an exception as an error: the message given, else the exception's own message; each inner exception of an
	/// <see cref="AggregateException"/> is logged too.
	/// </summary>
	public static void eval_a(ILogger logger, Exception exception, string message)
	{
		logger.LogError(exception, "{Message}", message ?? exception.Message);
		if (exception is AggregateException aggregate)
		{
			foreach (var inner in aggregate.Flatten().InnerExceptions)
			{
				logger.LogError(inner, "{Message}", inner.Message);
			}
		}
	}
}
