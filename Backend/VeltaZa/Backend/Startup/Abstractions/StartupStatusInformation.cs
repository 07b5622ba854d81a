using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// The startup status the front end polls.
    /// </summary>
    internal class StartupStatusInformation
    {
        public StartupStateInformation StartupState { get; set; }

        public ApplicationStartupOptionInfo StartupOptionInfo { get; set; }

        public bool IsStopping { get; set; }
    }
}
