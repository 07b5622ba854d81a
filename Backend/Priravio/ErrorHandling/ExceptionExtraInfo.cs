using Priravio.Components.ModelBinding;

namespace Priravio.ErrorHandling
{
    /// <summary>异常的扩展信息，保存在 Exception.Data 中</summary>
    [Serializable]
    internal class ExceptionExtraInfo
    {
        public ExceptionExtraInfo() { }

        public ExceptionExtraInfo(string errorCode, string customErrorMessage, ErrorSeverity severity)
        {
            ErrorCode = errorCode;
            CustomErrorMessage = customErrorMessage;
            Severity = severity;
        }

        /// <summary>自定义错误消息</summary>
        public string CustomErrorMessage { get; set; }

        /// <summary>错误代码</summary>
        public string ErrorCode { get; set; }

        /// <summary>异常参考编号</summary>
        public string ExceptionId { get; set; }

        /// <summary>严重级别</summary>
        public ErrorSeverity Severity { get; set; } = ErrorSeverity.Error;

        /// <summary>异常被写入日志的次数</summary>
        public int LogCount { get; set; }

        /// <summary>模型验证错误</summary>
        public ModelStateDictionary ModelState { get; set; }

        /// <summary>自定义数据</summary>
        public object CustomData { get; set; }

        /// <summary>附加的键值数据</summary>
        public IDictionary<object, object> Items { get; set; }
    }
}
