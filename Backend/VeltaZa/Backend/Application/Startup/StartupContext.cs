using System.Threading.Tasks;
using DrasaTec.Backend.Application.Host;

namespace VeltaZa.Backend.Application.Startup
{
    internal class StartupContext : IStartupContext
    {
        private readonly IStartupInitializeManager _startup;
        private readonly IStartupSession _session;

        public StartupContext(IStartupInitializeManager startup, IStartupSession session)
        {
            _startup = startup;
            _session = session;
        }

        public Task<TaskErrorAuditLog> StartupTask => _startup.WaitForStartupAsync();

        public string GetIdentity() => _session.AppInstanceId;
    }
}
