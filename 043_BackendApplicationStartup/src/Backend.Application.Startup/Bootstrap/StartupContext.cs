using System.Threading.Tasks;

namespace VeltaZa.Backend.Application.Startup
{
    internal class StartupContext : IStartupContext
    {
        private readonly gh_eval_b3 _startup;

        public StartupContext(gh_eval_b3 startup)
        {
            _startup = startup;
        }

        public Task<gh_eval_go> StartupTask => _startup.eval_b4();
    }
}
