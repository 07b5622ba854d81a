/*
 * Pairs an exception with an ExceptionExtraInfo built from it and lets callers add model errors, a
 * message, severity, id, error code and custom data through chained calls. Each With method
 * changes the one context object made in the constructor and returns the same wrapper, so a later
 * call on a field replaces an earlier one. Process comes last because it fills in an id only when
 * none was set.
 */
namespace Priravio.ErrorHandling
{
    using System;
    using System.Collections.Generic;

    internal class ExceptionHandlerContext<TException>
        where TException : Exception
    {
        private readonly ExceptionExtraInfo _handlerContext;
        private readonly TException _exception;

        public ExceptionExtraInfo HandlerContext => _handlerContext;
        public TException Exception => _exception;


        public ExceptionHandlerContext(TException exception)
        {
            _exception = exception;
            // The context is built once here and shared by every builder call. HandlerContext
            // returns this same instance, so changes made after reading it stay visible.
            _handlerContext = exception.ToHandlerContext(logException: false);
        }

        public ExceptionHandlerContext<TException> WithModelError(
            string key,
            System.Exception exception
        )
        {
            // The model-state dictionary is created on the first model error only. Both overloads
            // add into it, so errors for several keys build up.
            _handlerContext.ModelState ??= new Components.ModelBinding.ModelStateDictionary();
            _handlerContext.ModelState.AddModelError(key, exception);
            return this;
        }

        public ExceptionHandlerContext<TException> WithModelError(
            string key,
            string exceptionMessage
        )
        {
            _handlerContext.ModelState ??= new Components.ModelBinding.ModelStateDictionary();
            _handlerContext.ModelState.AddModelError(key, exceptionMessage);
            return this;
        }

        public ExceptionHandlerContext<TException> WithCustomErrorMessage(string errorMessage)
        {
            _handlerContext.CustomErrorMessage = errorMessage;
            return this;
        }

        public ExceptionHandlerContext<TException> WithExceptionSeverity(
            ExceptionSeverity severity
        )
        {
            _handlerContext.Severity = severity;
            return this;
        }

        public ExceptionHandlerContext<TException> AsAcknowledgeable()
        {
            return WithExceptionSeverity(ExceptionSeverity.Acknowledgeable);
        }

        public ExceptionHandlerContext<TException> AsWarning()
        {
            return WithExceptionSeverity(ExceptionSeverity.Warning);
        }

        public ExceptionHandlerContext<TException> WithExceptionId(string exceptionId)
        {
            _handlerContext.ExceptionId = exceptionId;
            return this;
        }

        public ExceptionHandlerContext<TException> WithErrorCode(string errorCode)
        {
            _handlerContext.ErrorCode = errorCode;
            return this;
        }

        public ExceptionHandlerContext<TException> WithCustomData(object customData)
        {
            _handlerContext.CustomData = customData;
            return this;
        }

        public ExceptionHandlerContext<TException> WithCustomInfo(string key, object info)
        {
            if (_handlerContext.Items == null)
            {
                _handlerContext.Items = new Dictionary<object, object>();
            }

            // Indexer assignment is used instead of Add, so a repeated key overwrites its earlier
            // value instead of throwing.
            _handlerContext.Items[key] = info;
            return this;
        }


        public TException Process()
        {
            var exceptions = new List<(
                Exception exception,
                ExceptionExtraInfo handlerContext,
                bool fromInner
            )>();
            // The walk starts at the direct inner exception, because the outer one already has its
            // context. For A wrapping B wrapping C, the loop visits B and then C, and stops at C's
            // null InnerException.
            var exception = _exception.InnerException;

            while (exception != null)
            {
                var exceptionHandlerContext = exception.ToHandlerContext(logException: false);
                exceptions.Add(
                    (exception, exceptionHandlerContext, exceptionHandlerContext == null)
                );
                exception = exception.InnerException;
            }

            // An id set through WithExceptionId is kept; a new one is generated only while it is
            // still null.
            _handlerContext.ExceptionId ??= ExceptionIdGenerator.NewId();

            return _exception;
        }
    }
}
