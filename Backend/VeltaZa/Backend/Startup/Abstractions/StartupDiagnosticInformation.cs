using VeltaZa.WebApp;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// The startup status with the facts about the machine and runtime, for diagnosing a start that failed.
    /// </summary>
    internal class StartupDiagnosticInformation : StartupStatusInformation
    {
        public RuntimeEnvironmentInfo RuntimeEnvironment { get; set; }
    }
}
