/*
 * Carries an error's code, message, optional tracking id and timestamp for reporting to a caller.
 * Instances are built empty, from an exception, by copying another instance, or from a message
 * with an optional code. The exception and message constructors stamp the local time, while the
 * copy keeps the source's time and id. An exception also converts implicitly into an instance.
 */
using System.Diagnostics;

namespace Priravio.ErrorHandling.Model
{
    [DebuggerDisplay($"ErrorCode = {{{nameof(ErrorCode)}}}, Message = {{{nameof(Message)}}}, Time = {{{nameof(Time)}}}")]
    internal class ErrorInfo
    {
        public ErrorInfo() { }

        public ErrorInfo(Exception re)
        {
            // Only a PriravioException supplies a code; any other exception leaves ErrorCode null,
            // so HasError then depends on the message alone.
            if (re is PriravioException rEx)
            {
                ErrorCode = rEx.ErrorCode;
            }
            this.Message = re.Message;
            this.Time = DateTime.Now;
        }
        /// <summary>拷贝构造函数</summary>
        /// <param name="info">需要拷贝的对象</param>
        public ErrorInfo(ErrorInfo info)
        {
            this.ErrorCode = info.ErrorCode;
            this.Message = info.Message;
            // ExceptionId is copied even though the exception and message constructors never set
            // it.
            this.ExceptionId = info.ExceptionId;
            this.Time = info.Time;
        }

        public ErrorInfo(string message, string? errorCode = null)
        {
            this.Message = message;
            this.ErrorCode = errorCode;
            this.Time = DateTime.Now;
        }
        /// <summary>自定义错误编码<para/><b>Custom error code</b></summary>
        public string ErrorCode
        {
            get => __ECode;
            set => __ECode = value;
        }

        /// <summary>错误消息</summary>
        /// <remarks>
        /// 在有请求无法被处理的情况下，返回给调用者的错误消息<br/>
        /// <para><b>Returns an error message to the caller if a request cannot be processed</b></para>
        /// </remarks>
        public string Message
        {
            get => __EMsg;
            set => __EMsg = value;
        }

        /// <summary>异常唯一编号,方便追踪此异常</summary>
        public string? ExceptionId
        {
            get => __EId;
            set => __EId = value;
        }

        /// <summary>错误发生时间</summary>
        public DateTime? Time
        {
            get => __ETime;
            set => __ETime = value;
        }

        /// <summary>
        /// A method declared to return ErrorInfo can return an exception directly; it goes through
        /// the exception constructor.
        /// </summary>
        public static implicit operator ErrorInfo(Exception ex) => new ErrorInfo(ex);

        /// <summary>错误编码或错误消息不为空时返回真</summary>
        public bool HasError()
        {
            // For example, a null code with an empty message gives false, and either one non-empty
            // gives true.
            return !string.IsNullOrEmpty(this.ErrorCode) || !string.IsNullOrEmpty(this.Message);
        }

        private string? __ECode;
        private string? __EMsg;
        private string? __EId;
        private DateTime? __ETime = null;     //记录时间
    }
}
