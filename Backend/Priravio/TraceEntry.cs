/*
 * An immutable record of one trace: a message, an exception, optional extra details, or any mix of
 * these. Each constructor sets every field, so any value it leaves out stays null.
 */
using System;

namespace Priravio
{
    internal readonly struct TraceEntry
    {
        public readonly string Message;
        public readonly string Details;
        public readonly Exception Exception;

        public TraceEntry(string message)
        {
            Message = message;
            Exception = null;
            Details = null;
        }

        public TraceEntry(Exception exception)
        {
            Exception = exception;
            Message = null;
            Details = null;
        }

        /// <summary>
        /// A call with only an exception binds to the one-argument constructor above. Both
        /// constructors give the same result.
        /// </summary>
        public TraceEntry(Exception exception, string details = null)
        {
            Message = null;
            Exception = exception;
            Details = details;
        }

        public TraceEntry(string message, Exception exception, string details = null)
        {
            Message = message;
            Exception = exception;
            Details = details;
        }
    }
}
