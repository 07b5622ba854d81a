/*
 * Carries an error's message, level, type and an untyped data payload as plain settable
 * properties.
 */
using System;

namespace VeltaZa.Backend.Common
{
    public class ExceptionDetail
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message { get; set; }

        public string Level { get; set; }

        public string Type { get; set; }

        public object Data { get; set; }
    }
}
