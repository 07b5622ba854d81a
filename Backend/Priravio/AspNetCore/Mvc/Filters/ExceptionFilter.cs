/*
 * Turns exceptions thrown by MVC actions into responses. Validation errors become an
 * ApiActionResult with status 400 by default. Other errors on JSON requests under /api/ become an
 * ApiErrorObject with status 500 by default. Anything else is passed to the base attribute.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Priravio.ErrorHandling;
using System;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Http.Features;

namespace Priravio.AspNetCore.Mvc.Filters
{
    class ExceptionFilter : ExceptionFilterAttribute
    {
        public override void OnException(ExceptionContext context)
        {
            var httpContext = context.HttpContext;
            var exception = context.Exception;
            var needFormat = context.HttpContext.Request.Path.Value.StartsWith("/api/") ||
                context.HttpContext.Request.Path.Value.StartsWith("/api/app/");

            var info = exception.GetExceptionInfo(false);
            var httperr = exception as HttpRequestException;

            // The status comes from the exception info first, then from an HttpRequestException,
            // and otherwise stays null so that each branch applies its own default.
            var statusCode = (int?)info?.StatusCode ?? (int?)httperr?.StatusCode ?? (int?)null;

            if (info?.ErrorType == ExceptionInfoType.Validation)
            {
                context.Result = new ApiActionResult<object>()
                {
                    Code = info?.Code,
                    Msg = info?.AppendMessage ?? exception.Message,
                    Error = exception,
                    HttpStatusCode = statusCode ?? 400
                };
            }
            else if (httpContext.Request.IsJsonRequest() && needFormat)
            {
                context.Result = new ObjectResult(new ApiErrorObject(exception, info))
                {
                    StatusCode = statusCode ?? 500
                };
            }
            else
            {
                // The base implementation sets no result, so the exception continues unhandled.
                base.OnException(context);
            }
        }
    }
}
