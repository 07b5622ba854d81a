using Microsoft.AspNetCore.Mvc;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The value of a controller action (<see cref="ResultControllerBase"/>): <c>a()</c> answers it as JSON.
/// </summary>
internal readonly struct ActionValue(object? value)
{
    public object? Value { get; } = value;

    public IActionResult ToActionResult() => new OkObjectResult(Value);
}
