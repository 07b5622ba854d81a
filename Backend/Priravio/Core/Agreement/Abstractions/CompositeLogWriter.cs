/*
 * Fans each logging call out to two ILogWriter instances: the primary, which must be present, and
 * an optional secondary, which may be null. Every write and flush method calls the primary first
 * and then the secondary with the same arguments, skipping the secondary when it is null. The
 * level checks consult only the primary. The ILogger members are implemented but throw, so the
 * class is usable only through ILogWriter.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Priravio.Core.Agreement.Abstractions
{
    internal class CompositeLogWriter : ILogWriter, ILogger
    {
        private static readonly Type DefaultSourceType = typeof(CompositeLogWriter);

        /// <summary>
        /// Required writer, called first in every method with no null check, so a null primary
        /// makes each call throw NullReferenceException.
        /// </summary>
        private ILogWriter _primary;

        /// <summary>
        /// Optional writer reached through the null-conditional operator, so passing null to the
        /// constructor turns the composite into a plain forwarder to the primary.
        /// </summary>
        private ILogWriter _secondary;

        /// <summary>
        /// Starts as the composite's own type and changes only through SwapSourceType.
        /// </summary>
        private Type _sourceType = DefaultSourceType;


        /// <summary>
        /// Replaces the stored type and returns the old one, so a caller can set a type for a block
        /// of work and pass the returned value back in afterwards to restore it.
        /// </summary>
        public Type SwapSourceType(Type sourceType)
        {
            Type previous = _sourceType;
            _sourceType = sourceType;
            return previous;
        }

        public ILogWriter Primary
        {
            get
            {
                return _primary;
            }
        }

        public ILogWriter Secondary
        {
            get
            {
                return _secondary;
            }
        }

        /// <summary>
        /// Both writers are stored as given and are never reassigned afterwards.
        /// </summary>
        public CompositeLogWriter(ILogWriter primary, ILogWriter secondary)
        {
            _primary = primary;
            _secondary = secondary;
        }

        /// <summary>
        /// Only the primary's setting is read, so a caller that checks this before calling Debug
        /// suppresses output to the secondary whenever the primary has debug disabled, whatever the
        /// secondary's own level.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return _primary.IsDebugEnabled; }
        }

        public bool IsInfoEnabled
        {
            get { return _primary.IsInfoEnabled; }
        }

        public bool IsWarnEnabled
        {
            get { return _primary.IsWarnEnabled; }
        }

        public bool IsErrorEnabled
        {
            get { return _primary.IsErrorEnabled; }
        }

        public bool IsFatalEnabled
        {
            get { return _primary.IsFatalEnabled; }
        }

        /// <summary>
        /// Calls the primary before the secondary; if the primary throws, the exception propagates
        /// and the secondary is not called. The same order and behaviour hold for every forwarding
        /// method below.
        /// </summary>
        public void Debug(object message)
        {
            _primary.Debug(message);
            _secondary?.Debug(message);
        }

        public void Debug(object message, Exception exception)
        {
            _primary.Debug(message, exception);
            _secondary?.Debug(message, exception);
        }

        public void DebugFormat(string format, params object[] args)
        {
            _primary.DebugFormat(format, args);
            _secondary?.DebugFormat(format, args);
        }

        public void DebugFormat(IFormatProvider formatProvider, string format, params object[] args)
        {
            _primary.DebugFormat(formatProvider, format, args);
            _secondary?.DebugFormat(formatProvider, format, args);
        }

        public void Info(object message)
        {
            _primary.Info(message);
            _secondary?.Info(message);
        }

        public void Info(object message, Exception exception)
        {
            _primary.Info(message, exception);
            _secondary?.Info(message, exception);
        }

        public void InfoFormat(string format, params object[] args)
        {
            _primary.InfoFormat(format, args);
            _secondary?.InfoFormat(format, args);
        }

        public void InfoFormat(IFormatProvider formatProvider, string format, params object[] args)
        {
            _primary.InfoFormat(formatProvider, format, args);
            _secondary?.InfoFormat(formatProvider, format, args);
        }

        public void Warn(object message)
        {
            _primary.Warn(message);
            _secondary?.Warn(message);
        }

        public void Warn(object message, Exception exception)
        {
            _primary.Warn(message, exception);
            _secondary?.Warn(message, exception);
        }

        public void WarnFormat(string format, params object[] args)
        {
            _primary.WarnFormat(format, args);
            _secondary?.WarnFormat(format, args);
        }

        public void WarnFormat(IFormatProvider formatProvider, string format, params object[] args)
        {
            _primary.WarnFormat(formatProvider, format, args);
            _secondary?.WarnFormat(formatProvider, format, args);
        }

        public void Error(object message)
        {
            _primary.Error(message);
            _secondary?.Error(message);
        }

        public void Error(object message, Exception exception)
        {
            _primary.Error(message, exception);
            _secondary?.Error(message, exception);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            _primary.ErrorFormat(format, args);
            _secondary?.ErrorFormat(format, args);
        }

        public void ErrorFormat(IFormatProvider formatProvider, string format, params object[] args)
        {
            _primary.ErrorFormat(formatProvider, format, args);
            _secondary?.ErrorFormat(formatProvider, format, args);
        }

        public void Fatal(object message)
        {
            _primary.Fatal(message);
            _secondary?.Fatal(message);
        }

        public void Fatal(object message, Exception exception)
        {
            _primary.Fatal(message, exception);
            _secondary?.Fatal(message, exception);
        }

        public void FatalFormat(string format, params object[] args)
        {
            _primary.FatalFormat(format, args);
            _secondary?.FatalFormat(format, args);
        }

        public void FatalFormat(IFormatProvider _provider, string format, params object[] args)
        {
            _primary.FatalFormat(_provider, format, args);
            _secondary?.FatalFormat(_provider, format, args);
        }

        /// <summary>
        /// Flushes the writers one after the other on the calling thread, so the secondary's flush
        /// starts only after the primary's returns.
        /// </summary>
        public void Flush()
        {
            _primary.Flush();
            _secondary?.Flush();
        }

        public void Write(string category, string message)
        {
            _primary.Write(category, message);
            _secondary?.Write(category, message);
        }

        public void WriteFormat(IFormatProvider _provider, string category, string format, params object[] args)
        {
            _primary.WriteFormat(_provider, category, format, args);
            _secondary?.WriteFormat(_provider, category, format, args);
        }

        public void Flush(TimeSpan timeout)
        {
            _primary.Flush(timeout);
            _secondary?.Flush(timeout);
        }

        /// <summary>
        /// Both flushes are started before anything is awaited, so they can run at the same time.
        /// With no secondary, the primary's task is returned as is. Otherwise Task.WhenAll returns
        /// a task that completes once both have finished and faults if either one faults. If the
        /// primary's FlushAsync throws before returning a task, the secondary's flush is never
        /// started.
        /// </summary>
        public Task FlushAsync()
        {
            Task _result = _primary.FlushAsync();
            Task _secondaryResult = _secondary?.FlushAsync();
            return _secondaryResult == null ? _result : Task.WhenAll(_result, _secondaryResult);
        }

        /// <summary>
        /// Combines the two tasks in the same way as FlushAsync(). The same timeout is passed to
        /// each writer separately, so the timeout is not shared between them.
        /// </summary>
        public Task FlushAsync(TimeSpan timeout)
        {
            Task _result = _primary.FlushAsync(timeout);
            Task _secondaryResult = _secondary?.FlushAsync(timeout);
            return _secondaryResult == null ? _result : Task.WhenAll(_result, _secondaryResult);
        }

        /// <summary>
        /// Passing this object where an ILogger is expected compiles, but any log call made through
        /// that interface throws at run time.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws rather than mapping LogLevel onto the Is*Enabled properties, so a framework that
        /// checks the level before logging fails here.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws, so no scope is created for any state value.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state)
        {
            throw new NotSupportedException();
        }
    }
}
