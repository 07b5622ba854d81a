using System.Threading.Tasks;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The tasks of the application's start: it is complete when the startup initialization has run.
    /// </summary>
    internal class BootstrapApplicationTasks
    {
        public static BootstrapApplicationTasks Current { get; } = new BootstrapApplicationTasks(ApplicationStartupContext.Instance);

        private readonly ApplicationStartupContext _startupContext;

        private BootstrapApplicationTasks(ApplicationStartupContext startupContext)
        {
            _startupContext = startupContext;
        }

        public Task WhenCompleted() => _startupContext.StartupResult.Task;
    }
}
