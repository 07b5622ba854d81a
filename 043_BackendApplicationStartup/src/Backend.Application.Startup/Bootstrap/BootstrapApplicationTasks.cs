using System.Threading.Tasks;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The tasks of the application's start: it is complete when the startup initialization has run.
    /// </summary>
    internal class BootstrapApplicationTasks
    {
        public static BootstrapApplicationTasks Current { get; } = new BootstrapApplicationTasks(gh_eval_ba.nm);

        private readonly gh_eval_ba _startupContext;

        private BootstrapApplicationTasks(gh_eval_ba startupContext)
        {
            _startupContext = startupContext;
        }

        public Task WhenCompleted() => _startupContext.eval_b.Task;
    }
}
