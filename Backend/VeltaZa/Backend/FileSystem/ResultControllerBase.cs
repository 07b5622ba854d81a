using System;
using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Base of the file system's API controllers: <c>a(value)</c> wraps an action's value, whose <c>a()</c> answers it.
/// </summary>
internal abstract class ResultControllerBase : AppControllerBase
{
    protected ResultControllerBase(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    protected ActionValue Wrap(object? value) => new(value);
}
