namespace Priravio.ErrorHandling
{
    /// <summary>严重级别：决定异常如何记录与提示</summary>
    internal enum ErrorSeverity
    {
        /// <summary>提示：用户可理解的问题，按警告记录</summary>
        Warning,

        /// <summary>错误</summary>
        Error,

        /// <summary>关键错误</summary>
        Critical,

        /// <summary>已知并已确认的问题，无需再次提示</summary>
        Acknowledgeable
    }
}
