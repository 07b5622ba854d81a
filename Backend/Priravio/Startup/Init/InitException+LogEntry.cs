/*
 * Defines a mutable log record holding a level, a message and an optional exception. It can be
 * built through the primary constructor, through an exception-only constructor, or through static
 * factories that each fix the level.
 */
using System;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace Priravio.Startup.Init {
	/// <summary>
	/// Represents a logging entry.
	/// </summary>
	/// <param name="Level">Log level.</param>
	/// <param name="Message">The message.</param>
	/// <param name="Exception">Associated exception.</param>
	internal class LogEntry(LogLevel Level, string Message, Exception? Exception = null) {
		/// <summary>
		/// Logs at Error and takes the message from the exception itself, so a caught exception can
		/// be recorded without separate text.
		/// </summary>
		public LogEntry(Exception exception) : this(LogLevel.Error, exception.Message, exception) { }

		/// <summary>
		/// Properties are seeded from the primary-constructor parameters but stay settable, so an
		/// entry can be changed after it is created.
		/// </summary>
		public LogLevel Level { get; set; } = Level;
		public string Message { get; set; } = Message;
		public Exception? Exception { get; set; } = Exception;

		[Pure]
		public static LogEntry Debug(string Message, Exception? Exception = null) => new(LogLevel.Debug, Message, Exception);

		[Pure]
		public static LogEntry Info(string Message, Exception? Exception = null) => new(LogLevel.Information, Message, Exception);

		[Pure]
		public static LogEntry Warning(string Message, Exception? Exception = null) => new(LogLevel.Warning, Message, Exception);

		[Pure]
		public static LogEntry Error(string Message, Exception? Exception = null) => new(LogLevel.Error, Message, Exception);

		[Pure]
		public static LogEntry Create(LogLevel Level, string Message, Exception? Exception = null) => new(Level, Message, Exception);
	}
}
