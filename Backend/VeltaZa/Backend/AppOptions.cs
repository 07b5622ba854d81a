using Castle.Windsor;
using VeltaZa.Backend.Startup.Abstractions;

namespace VeltaZa.Backend
{
    /// <summary>
    /// The back end's process-wide options: the container its services are built in, and through it the startup service.
    /// </summary>
    internal class AppOptions
    {
        private readonly IWindsorContainer _container;

        public AppOptions(IWindsorContainer container)
        {
            _container = container;
        }

        public static AppOptions Instance { get; set; }

        public IStartupService GetStartupServiceInstance()
        {
            return _container.Resolve<IStartupService>();
        }
    }
}
