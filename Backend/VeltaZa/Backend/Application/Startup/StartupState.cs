namespace VeltaZa.Backend.Application.Startup
{
    internal class StartupState : IStartupState
    {
        private readonly IStartupContext _context;

        public StartupState(IStartupContext context)
        {
            _context = context;
        }

        public bool IsReady => _context.StartupTask.IsCompletedSuccessfully && _context.StartupTask.Result.Exception == null;
    }
}
