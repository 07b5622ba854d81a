using System;
using System.Threading.Tasks;

namespace Priravio.Core.Agreement.Abstractions
{
    /// <summary>
    /// A leveled log writer (debug, info, warn, error, fatal) with category writes and flushing;
    /// <see cref="CompositeLogWriter"/> writes to two of them.
    /// </summary>
    internal interface ILogWriter
    {
        bool IsDebugEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsWarnEnabled { get; }

        bool IsErrorEnabled { get; }

        bool IsFatalEnabled { get; }

        void Debug(object message);

        void Debug(object message, Exception exception);

        void DebugFormat(string format, params object[] args);

        void DebugFormat(IFormatProvider formatProvider, string format, params object[] args);

        void Info(object message);

        void Info(object message, Exception exception);

        void InfoFormat(string format, params object[] args);

        void InfoFormat(IFormatProvider formatProvider, string format, params object[] args);

        void Warn(object message);

        void Warn(object message, Exception exception);

        void WarnFormat(string format, params object[] args);

        void WarnFormat(IFormatProvider formatProvider, string format, params object[] args);

        void Error(object message);

        void Error(object message, Exception exception);

        void ErrorFormat(string format, params object[] args);

        void ErrorFormat(IFormatProvider formatProvider, string format, params object[] args);

        void Fatal(object message);

        void Fatal(object message, Exception exception);

        void FatalFormat(string format, params object[] args);

        void FatalFormat(IFormatProvider formatProvider, string format, params object[] args);

        void Flush();

        void Flush(TimeSpan timeout);

        Task FlushAsync();

        Task FlushAsync(TimeSpan timeout);

        void Write(string category, string message);

        void WriteFormat(IFormatProvider formatProvider, string category, string format, params object[] args);
    }
}
