using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

/// <summary>
/// 后台任务使用的日志
/// </summary>
internal static class TaskLoggers {
    public static ILogger Create<T>(System.IServiceProvider services, TaskRunner runner) {
        var factory = services.GetService<ILoggerFactory>();
        return factory != null ? factory.CreateLogger<T>() : runner.Logger;
    }
}
