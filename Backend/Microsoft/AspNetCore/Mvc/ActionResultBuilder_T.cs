using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;

namespace Microsoft.AspNetCore.Mvc
{
    /// <summary>
    /// 动作结果生成者
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    internal class ActionResultBuilder<T>
    {
        /// <summary>
        /// 控制器上下文
        /// </summary>
        protected readonly ControllerContext context;

        /// <summary>
        /// Mutable struct kept in a non-readonly field so each setter below changes this copy in
        /// place. Marking it readonly would send every change to a temporary copy, and nothing
        /// would be kept.
        /// </summary>
        ActionResultData<T> data;

        /// <summary>
        /// 初始化动作结果生成者
        /// </summary>
        public ActionResultBuilder(ControllerContext context)
            : this(context, context.ModelState)
        {
        }

        /// <summary>
        /// 初始化动作结果生成者
        /// </summary>
        public ActionResultBuilder(ControllerContext context, ModelStateDictionary modelState)
        {
            this.context = context;
            // Starts with the context's model state so binding errors are included. Status and
            // ErrorCode start at 0 until a setter assigns them.
            this.data = new ActionResultData<T> { ModelState = modelState };
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Data(T? value)
        {
            this.data.Data = value;
            return this;
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="value"></param>
        public ActionResultBuilder<T> Status(int value)
        {
            this.data.Status = value;
            return this;
        }

        /// <summary>
        /// 设置消息
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Message(string? value)
        {
            this.data.Message = value;
            return this;
        }

        /// <summary>
        /// 设置异常
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Exception(Exception? value)
        {
            // Status defaults to 500 and the message is cleared to null.
            return this.Exception(null, value, 500);
        }

        /// <summary>
        /// 设置异常
        /// </summary>
        /// <param name="status"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Exception(int status, Exception? value)
        {
            // Status comes first here but last in the three-argument overload.
            return this.Exception(null, value, status);
        }

        /// <summary>
        /// 设置异常消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Exception(string? message)
        {
            return this.Exception(message, null, 500);
        }

        /// <summary>
        /// 设置异常
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Exception(string? message, Exception? exception, int status = 500)
        {
            // Always overwrites all three fields, so a null argument clears a message or exception
            // set earlier. For example, Message("a").Exception(ex) ends with a null message.
            this.data.Message = message;
            this.data.Exception = exception;
            this.data.Status = status;
            return this;
        }

        /// <summary>
        /// 设置错误码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Code(string? value)
        {
            this.data.Code = value;
            return this;
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(int errorCode = 1)
        {
            // Every Error overload sets Status to 400 and ErrorCode to 1 unless told otherwise.
            // This replaces any status set earlier, so call Status after Error to keep a custom
            // one.
            return this.Error(errorCode, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(string? message, int errorCode = 1)
        {
            this.data.Message = message;
            return this.Error(errorCode, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(string? message, Exception? exception, int errorCode = 1)
        {
            this.data.Message = message;
            this.data.Exception = exception;
            return this.Error(errorCode, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(Exception? exception, int errorCode = 1)
        {
            this.data.Exception = exception;
            return this.Error(errorCode, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="modelState"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(string? message, ModelStateDictionary? modelState, int errorCode = 1)
        {
            this.data.Message = message;
            // A null modelState removes the context's model state from the result.
            this.data.ModelState = modelState;
            return this.Error(errorCode, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="modelState"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(ModelStateDictionary? modelState, int errorCode = 1)
        {
            this.data.ModelState = modelState;
            return this.Error(errorCode, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public ActionResultBuilder<T> Error(int errorCode, int status)
        {
            this.data.ErrorCode = errorCode;
            this.data.Status = status;
            return this;
        }

        /// <summary>
        /// 转换为动作结果
        /// </summary>
        /// <param name="builder"></param>
        public static implicit operator ApiActionResult<T>(ActionResultBuilder<T> builder)
        {
            // Lets an action return the builder where an ApiActionResult of the same T is
            // expected.
            return builder.Build();
        }

        /// <summary>
        /// 生成动作
        /// </summary>
        /// <returns></returns>
        public ApiActionResult<T> Build()
        {
            // Reads the current state of data on every call, so Build can run more than once and
            // later setter calls show up in later results.
            return new ApiActionResult<T>(in this.data);
        }
    }
}
