using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A startup check of the file system (a <c>IPostStartupCheck</c> that the startup-check runner StartupCheckRunner runs after the
/// start): the problems it finds, or null when none.
/// </summary>
internal interface IStartupCheck : IPostStartupCheck
{
    ValueTask<IEnumerable<StartupCheckItem>> GetInvalidIndexReport(IIocResolver ioc);

    async Task<IEnumerable<StartupCheckItem>> IPostStartupCheck.CheckAsync(IServiceScopeContext context)
    {
        return await GetInvalidIndexReport(new ServiceProviderIocResolver(context.GetServiceProvider()));
    }
}
