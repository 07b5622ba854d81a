using Microsoft.AspNetCore.Mvc.Filters;

namespace Priravio.AspNetCore.Mvc.Conventions.Handling;

/// <summary>
/// Executes an app-service action in the process, once its arguments are bound.
/// </summary>
internal interface ILocalServiceConventionExecutor
{
    Task<ActionExecutedContext> ExecuteAsync(ActionExecutingContext context, ActionExecutionDelegate next);
}
