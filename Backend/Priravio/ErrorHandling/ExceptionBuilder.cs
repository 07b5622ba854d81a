/*
 * Attaches extra details to an exception through a fluent chain. The constructor fetches the
 * exception's extra-info record from ExceptionInfoFactory, each With/As method writes one field of
 * that record and returns the same builder, and Build finishes the chain. Call Build last so that
 * any id set with WithExceptionId is kept instead of a generated one.
 */
using Priravio.Components.ModelBinding;

namespace Priravio.ErrorHandling
{
    /// <summary>为异常附加扩展信息的构建器</summary>
    /// <typeparam name="T">必须是Exception的泛型对象</typeparam>
    internal class ExceptionBuilder<T> where T : Exception
    {
        public ExceptionBuilder(T exception)
        {
            _Exception = exception;
            _Info = ExceptionInfoFactory.GetOrCreateExtraInfo<T>(exception, false);
        }

        /// <summary>异常的扩展信息</summary>
        public ExceptionExtraInfo Info => _Info;

        /// <summary>被包装的异常</summary>
        public T Exception => _Exception;

        /// <summary>
        /// The model state is created on first use, so repeated calls add errors to the same
        /// dictionary.
        /// </summary>
        public ExceptionBuilder<T> WithModelError(string key, Exception exception)
        {
            var modelState = _Info.ModelState;
            if (modelState == null)
            {
                _Info.ModelState = modelState = new ModelStateDictionary();
            }
            modelState.AddModelError(key, exception);
            return this;
        }

        /// <summary>
        /// Replaces the whole dictionary, so errors added earlier through WithModelError are
        /// dropped.
        /// </summary>
        public ExceptionBuilder<T> WithModelState(ModelStateDictionary modelState)
        {
            _Info.ModelState = modelState;
            return this;
        }

        public ExceptionBuilder<T> WithModelError(string key, string errorMessage)
        {
            var modelState = _Info.ModelState;
            if (modelState == null)
            {
                _Info.ModelState = modelState = new ModelStateDictionary();
            }
            modelState.AddModelError(key, errorMessage);
            return this;
        }

        public ExceptionBuilder<T> WithCustomMessage(string message)
        {
            _Info.CustomErrorMessage = message;
            return this;
        }

        public ExceptionBuilder<T> WithSeverity(ErrorSeverity severity)
        {
            _Info.Severity = severity;
            return this;
        }

        /// <summary>
        /// Shortcut for WithSeverity(ErrorSeverity.Warning); a later severity call overrides it.
        /// </summary>
        public ExceptionBuilder<T> AsWarning()
        {
            return WithSeverity(ErrorSeverity.Warning);
        }

        public ExceptionBuilder<T> AsCritical()
        {
            return WithSeverity(ErrorSeverity.Critical);
        }

        public ExceptionBuilder<T> WithExceptionId(string exceptionId)
        {
            _Info.ExceptionId = exceptionId;
            return this;
        }

        public ExceptionBuilder<T> WithErrorCode(string errorCode)
        {
            _Info.ErrorCode = errorCode;
            return this;
        }

        public ExceptionBuilder<T> WithCustomData(object data)
        {
            _Info.CustomData = data;
            return this;
        }

        /// <summary>
        /// The dictionary is created lazily; assigning through the indexer means a repeated key
        /// overwrites its earlier value instead of throwing.
        /// </summary>
        public ExceptionBuilder<T> WithItem(string key, object value)
        {
            if (_Info.Items == null)
            {
                _Info.Items = new Dictionary<object, object>();
            }
            _Info.Items[key] = value;
            return this;
        }

        /// <summary>收集内部异常的信息，必要时生成异常编号，并返回异常</summary>
        public T Build()
        {
            // Each entry holds an inner exception, its extra info, and whether that info was
            // missing.
            var innerInfos = new List<(Exception, ExceptionExtraInfo, bool)>();
            var inner = _Exception.InnerException;
            // Walks from the direct inner exception down to the deepest one.
            while (inner != null)
            {
                var info = ExceptionInfoFactory.GetExtraInfo(inner, false);
                innerInfos.Add((inner, info, info == null));
                inner = inner.InnerException;
            }

            // An id is generated only when none is set, so calling Build twice keeps the first id.
            if (_Info.ExceptionId == null)
            {
                _Info.ExceptionId = ExceptionIdGenerator.GenerateId();
            }
            // Returns the same exception instance that was passed to the constructor.
            return _Exception;
        }

        private readonly ExceptionExtraInfo _Info;
        private readonly T _Exception;
    }
}
