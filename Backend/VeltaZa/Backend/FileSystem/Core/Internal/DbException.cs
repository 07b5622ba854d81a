/*
 * Defines a business exception that keeps its localizable message and reports one fixed error
 * code.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Priravio.Ddd.Application;
using Priravio.Globalization;
using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem.Core.Internal
{
    internal class FileSystemException : BusinessException
    {
        private LocalizableString _message;

        public FileSystemException(LocalizableString message) : base(message)
        {
            _message = message;
        }

        /// <summary>
        /// Every instance reports this same code, whatever its message.
        /// </summary>
        protected override string GetErrorCode() => "tz_FileSystemError";
    }
}
