#pragma warning disable 1591
using VeltaZa.Backend.Startup;

internal class SystemServiceManager {
    public const int ServiceDoesNotExistErrorCode = 1060;
    public const string ServiceControlExecutable = "sc.exe";

    public static global::System.Threading.Tasks.Task<Priravio.Core.Private.ProcessResult> StopServiceAsync(string serviceName) {
        return RunAsync("sc.exe", new string[2]
        {
            "stop",
            serviceName
        });
    }

    public static global::System.Threading.Tasks.Task<Priravio.Core.Private.ProcessResult> StartServiceAsync(string serviceName) {
        return RunAsync("sc.exe", new string[2]
        {
            "start",
            serviceName
        });
    }

    public static Priravio.Core.Private.ProcessResult QueryService(string profileDirectory, StartupOption options, Microsoft.Extensions.Logging.ILogger logger) {
        return Run("sc.exe", new string[2]
        {
            "query",
            options.Backend.ServiceName
        });
    }

    public static Priravio.Core.Private.ProcessResult CreateService(string profileDirectory, StartupOption options, Microsoft.Extensions.Logging.ILogger logger) {
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, "Create system service...", global::System.Array.Empty<object>());
        Run("sc.exe", new string[2]
        {
            "stop",
            options.Backend.ServiceName
        });
        Run("sc.exe", new string[2]
        {
            "delete",
            options.Backend.ServiceName
        });
        Priravio.Core.Private.ProcessResult result = Run("sc.exe", new string[5]
        {
            "create",
            options.Backend.ServiceName,
            $"binPath=\"{(global::System.IO.Path.Combine(global::System.AppDomain.CurrentDomain.BaseDirectory, "DrasaTec.Backend.Application.exe"))}\" --ProfileDirectory=\"{profileDirectory}\"",
            "DisplayName=DrasaTec Data Search Service",
            "start=delayed-auto"
        });
        string message = $"Create service result: ExitCode: {result.ExitCode}, Message: {result.GetOutputText()}";
        if (!result.IsSuccess) {
            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, message, global::System.Array.Empty<object>());
        } else {
            Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, message, global::System.Array.Empty<object>());
        }
        return result;
    }
    
    private static Priravio.Core.Private.ProcessResult Run(string fileName, string[] arguments) {
        return ProcessHelper.Run(fileName, arguments);
    }

    private static global::System.Threading.Tasks.Task<Priravio.Core.Private.ProcessResult> RunAsync(string fileName, string[] arguments) {
        return ProcessHelper.RunAsync(fileName, arguments);
    }
}
#pragma warning restore 1591
