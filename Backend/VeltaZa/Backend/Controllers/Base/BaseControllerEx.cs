/*
 * Extends the localized controller with a ClientCommand runner, taken from the service provider
 * unless one is passed in, and an ExecuteCommand helper that awaits it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Controllers.Base;

public class BaseControllerEx : BaseController2
{
    internal readonly ClientCommand CommandRunner;

    public BaseControllerEx(IServiceProvider provider) : this(provider, provider.GetRequiredService<ClientCommand>())
    {
    }

    internal BaseControllerEx(IServiceProvider provider, ClientCommand command) : base(provider)
    {
        CommandRunner = command;
    }

    /// <summary>
    /// Returns the runner's result unchanged.
    /// </summary>
    protected async Task<CommandResult> ExecuteCommand()
    {
        return await CommandRunner.ExecuteAsync();
    }
}
