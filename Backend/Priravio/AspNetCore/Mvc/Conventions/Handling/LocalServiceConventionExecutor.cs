using Microsoft.AspNetCore.Mvc.Filters;
using Priravio.Components.ModelBinding;
using Priravio.ErrorHandling;

namespace Priravio.AspNetCore.Mvc.Conventions.Handling;

/// <summary>
/// Executes an app-service action whose arguments were bound without errors; arguments that could not be bound stop the
/// call with a <see cref="UserFriendlyException"/> that carries the model errors (answered with 400).
/// </summary>
internal class LocalServiceConventionExecutor : ILocalServiceConventionExecutor
{
    public Task<ActionExecutedContext> ExecuteAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        if (context.ModelState.IsValid)
        {
            return next();
        }

        var modelState = new ModelStateDictionary();
        foreach (var (key, entry) in context.ModelState)
        {
            foreach (var error in entry.Errors)
            {
                modelState.AddModelError(key, string.IsNullOrEmpty(error.ErrorMessage) ? error.Exception?.Message : error.ErrorMessage);
            }
        }

        throw new UserFriendlyException("The request is not valid.")
            .WithExtraInfo(new ExceptionExtraInfo { ModelState = modelState, Severity = ErrorSeverity.Warning });
    }
}
