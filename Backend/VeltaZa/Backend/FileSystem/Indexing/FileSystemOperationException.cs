/*
 * Exception that carries a file system error code along with the message and an optional inner
 * exception. The two-argument constructor leaves ErrorCode at the default value of
 * FileSystemErrorCode, so that case cannot be told apart from a code explicitly set to that
 * default.
 */
using System;

namespace VeltaZa.Backend.FileSystem.Indexing
{
    internal class FileSystemOperationException : Exception
    {
        public FileSystemErrorCode ErrorCode { get; }

        public FileSystemOperationException( FileSystemErrorCode errorCode, string message, Exception innerException = null )
            : base( message, innerException )
        {
            ErrorCode=errorCode;
        }

        public FileSystemOperationException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        public FileSystemOperationException( string message, Exception innerException, FileSystemErrorCode errorCode )
            : base( message, innerException )
        {
            ErrorCode=errorCode;
        }
    }
}
