/*
 * Attaches an ExceptionExtraInfo record to any exception by storing it in the exception's Data
 * dictionary under one fixed key. The setters create that record on first use through
 * EnsureExceptionExtraInfo and then change one of its fields, such as the message, severity, id,
 * error code, model errors or log count. The getters read it through GetExceptionExtraInfo and
 * give null, or a default, when no record is attached. Each setter returns the same exception, so
 * calls can be chained, for example inside a throw expression.
 */
using Priravio.Components.ModelBinding;

namespace Priravio.ErrorHandling;

/// <summary>
/// Extension functions to exceptions.
/// </summary>
internal static class ExceptionExtensions
{
    /// <summary>
    /// Every method here reads and writes the record under this single Data key, so they all share
    /// one record per exception.
    /// </summary>
    private const string ExtraDataKey = "__ExceptionExtraInfo";

    public static T SetCustomErrorMessage<T>(this T ex, string message) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        ex.EnsureExceptionExtraInfo().CustomErrorMessage = message;
        return ex;
    }

    public static string? GetCustomErrorMessage(this Exception ex)
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        return ex.GetExceptionExtraInfo()?.CustomErrorMessage;
    }
    
    public static T SetSeverity<T>(this T ex, ExceptionSeverity severity) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        ex.EnsureExceptionExtraInfo().Severity = severity;
        return ex;
    }

    public static T SetAsWarning<T>(this T ex) where T : Exception
    {
        return ex.SetSeverity(ExceptionSeverity.Warning);
    }

    public static T SetAsError<T>(this T ex) where T : Exception
    {
        return ex.SetSeverity(ExceptionSeverity.Error);
    }

    public static ExceptionSeverity GetSeverity(this Exception ex)
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        // When no record is attached, the severity is reported as Critical rather than null.
        return ex.GetExceptionExtraInfo()?.Severity ?? ExceptionSeverity.Critical;
    }

    public static bool IsWarning(this Exception ex)
    {
        return ex.GetSeverity() == ExceptionSeverity.Warning;
    }

    /// <summary>
    /// This method has no null check of its own, but EnsureExceptionExtraInfo throws
    /// ArgumentNullException for a null exception.
    /// </summary>
    public static T SetExceptionId<T>(this T ex, string exceptionId) where T : Exception
    {
        ex.EnsureExceptionExtraInfo().ExceptionId = exceptionId;
        return ex;
    }

    public static T SetErrorCode<T>(this T ex, string errorCode) where T : Exception
    {
        ex.EnsureExceptionExtraInfo().ErrorCode = errorCode;
        return ex;
    }

    public static string? GetId<T>(this T ex, bool recursive = false) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        return ex.GetExceptionExtraInfo(recursive)?.ExceptionId;
    }

    public static T SetExceptionExtraInfo<T>(this T ex, ExceptionExtraInfo exceptionExtraInfo) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        // This replaces any record already attached, so values set earlier through the other
        // setters are discarded.
        ex.Data[ExtraDataKey] = exceptionExtraInfo;
        return ex;
    }

    public static ExceptionExtraInfo? GetExceptionExtraInfo(this Exception ex, bool recursive = false)
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        var result = (ExceptionExtraInfo)ex.Data[ExtraDataKey]!;
        var innerException = ex.InnerException;
        // The walk starts at the outer exception and returns the first record found. For example,
        // if the outer exception has no record and its inner one does, the inner exception's
        // record is returned.
        while (result == null && recursive && innerException != null)
        {
            result = (innerException.Data[ExtraDataKey] as ExceptionExtraInfo)!;
            innerException = innerException.InnerException;
        }

        return result;
    }

    public static ExceptionExtraInfo EnsureExceptionExtraInfo<T>(this T ex, bool shouldBeRecursive = false) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        // When shouldBeRecursive is true, a record found on an inner exception is returned and
        // later changes go to it. A new record is stored on this exception only when none is found
        // anywhere in the chain.
        var result = ex.GetExceptionExtraInfo(shouldBeRecursive);
        if (result == null)
        {
            result = new ExceptionExtraInfo();
            ex.Data[ExtraDataKey] = result;
        }

        return result;
    }

    public static ModelStateDictionary? GetModelState(this Exception ex)
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        return ex.GetExceptionExtraInfo()?.ModelState;
    }

    public static T AddModelError<T>(this T ex,
        string key,
        string errorMessage) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        var exceptionExtraInfo = ex.EnsureExceptionExtraInfo();
        // The dictionary is created on the first call, and later calls add their errors to the
        // same dictionary.
        var modelState = exceptionExtraInfo.ModelState ??= new ModelStateDictionary();
        modelState.AddModelError(key, errorMessage);

        return ex;
    }
        
    public static T DisableLog<T>(this T ex) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        // Each call raises LogCount by one rather than setting a fixed value.
        ex.EnsureExceptionExtraInfo().LogCount++;
        return ex;
    }

    /// <summary>
    /// Wraps the exception into a builder for further configuration.
    /// </summary>
    public static ExceptionBuilder<T> Configure<T>(this T ex, bool shouldBeRecursive = false) where T : Exception
    {
        if (ex == null)
            throw new ArgumentNullException(nameof(ex));

        return new ExceptionBuilder<T>(ex);
    }
}
