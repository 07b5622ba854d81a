using Microsoft.Extensions.Options;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.Application.Startup
{
    internal class StartupSession : IStartupSession
    {
        private readonly IOptions<StartupOption> _startupOption;

        public StartupSession(IOptions<StartupOption> startupOption)
        {
            _startupOption = startupOption;
        }

        public string AppInstanceId => _startupOption.Value.AppInstanceId;
    }
}
