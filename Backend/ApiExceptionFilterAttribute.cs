/*
 * Turns exceptions thrown during MVC requests into HTTP error responses for API and AJAX callers,
 * and logs every exception with its trace id and request path. Other requests are passed to the
 * base filter's handling unchanged. The status code is 400 for user-friendly or validation errors.
 * Otherwise it comes from the exception's extra info, then from a nested HttpRequestException, and
 * falls back to 500. AJAX form posts get an ApiActionResult only for user-friendly errors, while
 * other API calls get an ApiErrorObject body.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using Priravio.AspNetCore.Mvc.Filters;
using Priravio.ErrorHandling;
using Priravio.AspNetCore.Extensions;
using Priravio.Internal;

internal class ApiExceptionFilterAttribute : ExceptionFilterAttribute
{
    private readonly ILogger<ApiExceptionFilterAttribute> _logger;

    public ApiExceptionFilterAttribute(ILogger<ApiExceptionFilterAttribute> logger)
    {
        _logger = logger;
    }

    public override void OnException(ExceptionContext context)
    {
        HttpContext httpContext = context.HttpContext;
        Exception exception = context.Exception;
        _logger.LogError(exception, "Request exception. TraceId: {TraceId}, Path: {Path}", httpContext.TraceIdentifier, httpContext.Request.Path);
        bool isApi = httpContext.Request.Path.Value.StartsWith("/api/");
        bool isAppApi = httpContext.Request.Path.Value.StartsWith("/api/app/");
        // Only AJAX requests and paths under "/api/" get a JSON error, and everything else keeps
        // the default exception handling.
        if (!(HttpRequestExtensions.IsAjaxRequest(httpContext.Request) || isApi || isAppApi))
        {
            base.OnException(context);
            return;
        }
        ExceptionExtraInfo extraInfo = ExceptionExtensions.GetExtraInfo(exception, false);
        HttpRequestException requestException = ExceptionUtil.FindMatching<HttpRequestException>(exception);
        int statusCode;
        if (IsUserFriendly(exception))
        {
            statusCode = 400;
        }
        else
        {
            // The status from extra info wins over the HttpRequestException's status; for example,
            // 404 in extra info and 502 on the request exception give 404, and neither present
            // gives 500.
            HttpStatusCode? status = (extraInfo != null ? ExceptionExtraInfoExtensions.GetHttpStatusCode(extraInfo) : null) ?? requestException?.StatusCode;
            statusCode = status.HasValue ? (int)status.Value : 500;
        }
        // AJAX form requests skip this branch and are handled below.
        if (!HttpRequestExtensions.IsAjaxFormRequest(httpContext.Request) && !HttpRequestExtensions.IsLegacyAjaxFormRequest(httpContext.Request))
        {
            context.Result = new ObjectResult(new ApiErrorObject(exception, extraInfo))
            {
                StatusCode = statusCode
            };
            return;
        }
        // For form requests whose error is not user-friendly, context.Result stays unset.
        if (IsUserFriendly(exception))
        {
            ApiActionResultValues<object> result = default(ApiActionResultValues<object>);
            result.ErrorCode = extraInfo?.ErrorCode;
            // A custom message from the extra info takes precedence over the exception's own
            // message.
            result.ActionMessage = extraInfo?.CustomErrorMessage ?? exception.Message;
            result.Exception = exception;
            result.HttpStatusCode = statusCode;
            result.ActionStatusCode = -1;
            context.Result = new ApiActionResult<object>(in result);
        }
    }

    // Errors of the request itself (a user-friendly message, a failed validation) answer 400.
    private static bool IsUserFriendly(Exception exception)
    {
        return ExceptionUtil.FindMatching<UserFriendlyException>(exception) != null || ExceptionUtil.FindMatching<ValidationException>(exception) != null;
    }
}
