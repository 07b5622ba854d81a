using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Priravio.AspNetCore.Mvc.Conventions.Http;

namespace Priravio.AspNetCore.Mvc.Conventions.Handling;

/// <summary>
/// An app-service action called over HTTP: executed by the <see cref="ILocalServiceConventionExecutor"/>, its data
/// answered as <see cref="ApiActionResult{T}"/> (<see cref="ResponseWrapper"/>). Results the action makes itself, text
/// (answered as text) and streams (answered as files) are left as they are; failures go to the exception filter.
/// </summary>
internal class RemoteServiceConventionExecutor : ServiceConventionExecutor
{
    private readonly ILocalServiceConventionExecutor localExecutor;
    private readonly ResponseWrapper responseWrapper;

    public RemoteServiceConventionExecutor(ILocalServiceConventionExecutor localExecutor, ResponseWrapper responseWrapper)
    {
        this.localExecutor = localExecutor;
        this.responseWrapper = responseWrapper;
    }

    public override Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        => localExecutor.ExecuteAsync(context, next);

    public override Task OnResultExecutionAsync(ResultExecutingContext context, ResultExecutionDelegate next)
    {
        switch (context.Result)
        {
            case ObjectResult result when result.Value is not (IActionResult or IRemoteStreamContent) && (result.DeclaredType ?? result.Value?.GetType()) != typeof(string):
                context.Result = responseWrapper.Wrap(result.Value, result.DeclaredType ?? result.Value?.GetType() ?? typeof(object), result.StatusCode);
                break;
            case EmptyResult:
                context.Result = responseWrapper.Wrap(null, typeof(object), null);
                break;
        }

        return next();
    }
}
