using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;

namespace Microsoft.AspNetCore.Mvc
{
    /// <summary>
    /// 动作结果数据
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public struct ActionResultData<T>
    {
        /// <summary>
        /// 模型状态
        /// </summary>
        public ModelStateDictionary? ModelState { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string? Message { get; set; }

        /// <summary>
        /// 异常
        /// </summary>
        public Exception? Exception { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public string? Code { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 错误编号
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public T? Data { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string? Description { get; set; }
    }
}
