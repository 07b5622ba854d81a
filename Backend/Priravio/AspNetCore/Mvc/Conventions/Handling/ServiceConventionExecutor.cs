using Microsoft.AspNetCore.Mvc.Filters;

namespace Priravio.AspNetCore.Mvc.Conventions.Handling;

/// <summary>
/// Runs around each action of an app service (the service convention adds it to each app-service controller): the
/// action's execution, then its result.
/// </summary>
internal abstract class ServiceConventionExecutor : IAsyncActionFilter, IAsyncResultFilter
{
    public abstract Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next);

    public abstract Task OnResultExecutionAsync(ResultExecutingContext context, ResultExecutionDelegate next);
}
