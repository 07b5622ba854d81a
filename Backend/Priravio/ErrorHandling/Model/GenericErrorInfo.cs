/*
 * Extends the error record with the exception it came from, so the code, message and time travel
 * together with the exception object. Conversions run both ways: an exception becomes a
 * GenericErrorInfo, and a GenericErrorInfo yields its stored exception, which may be null.
 */
using System.Diagnostics;

namespace Priravio.ErrorHandling.Model
{
    [DebuggerDisplay($"ErrorCode = {{{nameof(ErrorCode)}}}, Message = {{{nameof(Message)}}}, Time = {{{nameof(Time)}}}")]
    internal class GenericErrorInfo : ErrorInfo
    {
        public GenericErrorInfo()
        {
        }

        public GenericErrorInfo(Exception ex)
        {
            if (ex is PriravioException rEx)
            {
                ErrorCode = rEx.ErrorCode;
            }
            this.Exception = ex;
            this.Message = ex.Message;
            this.Time = DateTime.Now;
        }

        public GenericErrorInfo(string message, string? errorCode = null)
        {
            this.Message = message;
            this.ErrorCode = errorCode;
            this.Time = DateTime.Now;
        }

        /// <summary>
        /// Unlike the single-exception constructor, this keeps the given message instead of the
        /// exception's, and leaves ErrorCode and Time unset.
        /// </summary>
        public GenericErrorInfo(Exception ex, string message) : this()
        {
            this.Exception = ex;
            this.Message = message;
        }

        /// <summary>原始异常对象</summary>
        public Exception? Exception
        {
            get => _Exception;
            set => _Exception = value;
        }

        public static implicit operator GenericErrorInfo(Exception ex) => new GenericErrorInfo(ex);

        public static implicit operator Exception?(GenericErrorInfo info) => info.Exception;

        public override string ToString()
        {
            // Falls back from message to code to the exception's message, and returns an empty
            // string when all three are null.
            return this.Message ?? this.ErrorCode ?? this.Exception?.Message ?? "";
        }

        private Exception? _Exception;
    }
}
