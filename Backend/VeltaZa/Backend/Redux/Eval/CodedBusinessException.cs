/*
 * Defines an exception that carries a string error code alongside its message, plus optional
 * details and a separate true-message object. Every constructor sets the error code, but only the
 * five-argument one sets details and true message. With the other two constructors, GetDetails and
 * GetTrueMessage return null.
 */
using System;

namespace VeltaZa.Backend.Redux.Eval;

/// <summary>
/// 评估业务异常
/// 专门用于评估产品逻辑错误的异常
/// </summary>
class CodedBusinessException : Exception
{
    private readonly string _errorCode;
    private readonly object _details;
    private readonly object _trueMessage;

    public string GetErrorCode()
    {
        return _errorCode;
    }

    public CodedBusinessException(string errorCode, string message) : base(message)
    {
        _errorCode = errorCode;
    }

    public CodedBusinessException(string errorCode, string message, Exception innerException) : base(message, innerException)
    {
        _errorCode = errorCode;
    }

    public CodedBusinessException(string errorCode, string message, Exception innerException, object details, object trueMessage) : base(message, innerException)
    {
        _errorCode = errorCode;
        _details = details;
        _trueMessage = trueMessage;
    }

    public object GetDetails()
    {
        return _details;
    }

    public object GetTrueMessage()
    {
        return _trueMessage;
    }
}
