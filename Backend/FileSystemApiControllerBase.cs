using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Priravio.Globalization;

/// <summary>
/// Base of the file system's API controllers that answer with <see cref="ApiActionResult{T}"/>: <c>a(text)</c> localizes a
/// message, <c>a(message)</c> starts a failed result and <c>b(message)</c> a succeeded one; <c>eval_b()</c> is the
/// request's service context.
/// </summary>
internal abstract class FileSystemApiControllerBase : AppControllerBase
{
    private ILocalize localizer;

    protected FileSystemApiControllerBase(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    protected LocalizedString Localize(string text)
    {
        localizer ??= Services.GetRequiredService<ILocalizerFactory>().CreateLocalizer(Culture.GetCurrent(), GetType());
        var value = localizer.GetString(text);
        return new LocalizedString(text, value ?? text, value == null);
    }

    protected ApiActionResultBuilder<object> FailResult(LocalizedString message)
    {
        return new ApiActionResultBuilder<object>(ControllerContext).WithErrorCode(message.Value);
    }

    protected ApiActionResultBuilder<object> SuccessResult(LocalizedString message)
    {
        return new ApiActionResultBuilder<object>(ControllerContext).WithMessage(message.Value);
    }

    protected IServiceScopeContext GetServiceContext()
    {
        return (HttpContext?.RequestServices ?? Services).GetServiceScopeContext();
    }
}
