/*
 * Defines the startup exception types. StartupException derives from Exception, and
 * StartupFailedException derives from StartupException. Each has the usual four constructors, and
 * the parameterless one supplies a fixed default message.
 */
using System;
using System.Runtime.Serialization;

namespace Priravio.Startup
{
    [Serializable]
    internal class StartupException : Exception
    {
        public StartupException() : base("启动过程中发生异常异常")
        {
        }

        public StartupException(string message) : base(message)
        {
        }

        public StartupException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor lets an instance be rebuilt from SerializationInfo when the exception
        /// is deserialized.
        /// </summary>
        protected StartupException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Handlers that catch StartupException also catch this type.
    /// </summary>
    internal class StartupFailedException : StartupException
    {
        public StartupFailedException() : base("启动过程中发生异常异常")
        {
        }

        public StartupFailedException(string message) : base(message)
        {
        }

        public StartupFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected StartupFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
