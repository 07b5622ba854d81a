using Priravio.Utilities;

namespace VeltaZa.Backend.AppService.DependencyInjection;

/// <summary>
/// Runs the registered startup tasks in the start's initialization, each after the tasks it depends on (DependsOn).
/// </summary>
internal class StartupTaskRunner : IAsyncInitService
{
    public async Task InitAsync(IServiceScopeContext context)
    {
        var startupContext = context.GetRequiredService<IStartupContext>();
        foreach (var task in Eval.TopologicalSort(context.GetServices<IStartupTask>(), x => x.GetType()))
        {
            await task.ExecuteAsync(startupContext);
        }
    }
}
