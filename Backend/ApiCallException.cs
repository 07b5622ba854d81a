using System;

/// <summary>
/// A failed call to the user portal: the error code (<see cref="ApiErrorCodes"/>) and the portal's message.
/// </summary>
internal class ApiCallException : Exception
{
    public ApiCallException(string errorCode, string message, Exception innerException) : base(message, innerException)
    {
        ErrorCode = errorCode;
    }

    public string ErrorCode { get; }
}
