using System;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using Priravio.AspNetCore.Mvc.Filters;
using Priravio.ErrorHandling;

internal class gh_eval_vk : ExceptionFilterAttribute
{
    private readonly ILogger<gh_eval_vk> _logger;

    public gh_eval_vk(ILogger<gh_eval_vk> logger)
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
        if (!(gh_eval_vo.eval_c(httpContext.Request) || isApi || isAppApi))
        {
            base.OnException(context);
            return;
        }
        ExceptionExtraInfo extraInfo = gh_eval_yx.eval_a(exception, false);
        HttpRequestException requestException = gh_eval_y0.eval_a<HttpRequestException>(exception);
        int statusCode;
        if (extraInfo != null && extraInfo.eval_f() == gh_eval_yz.UserFriendlyException)
        {
            statusCode = 400;
        }
        else
        {
            HttpStatusCode? status = (extraInfo != null ? gh_eval_u9.eval_a(extraInfo) : null) ?? requestException?.StatusCode;
            statusCode = status.HasValue ? (int)status.Value : 500;
        }
        if (!gh_eval_vo.eval_b(httpContext.Request) && !gh_eval_vo.eval_a(httpContext.Request))
        {
            context.Result = new ObjectResult(new ApiErrorObject(exception, extraInfo))
            {
                StatusCode = statusCode
            };
            return;
        }
        if (extraInfo != null && extraInfo.eval_f() == gh_eval_yz.UserFriendlyException)
        {
            gh_eval_vq<object> result = default(gh_eval_vq<object>);
            result.eval_g(extraInfo?.eval_i());
            result.eval_j(extraInfo?.eval_g() ?? exception.Message);
            result.eval_g(exception);
            result.eval_i(statusCode);
            result.eval_g(-1);
            context.Result = new ApiActionResult<object>(in result);
        }
    }
}
