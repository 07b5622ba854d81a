/*
 * Implements IHostEnvironment as a plain mutable holder: each property reads and writes its own
 * backing field, with no validation or defaults, so every value stays null until a caller assigns
 * it.
 */
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;

namespace VeltaZa.Backend.Application.Startup
{
    internal class SimpleHostEnvironment : IHostEnvironment
    {
        private string _applicationName;
        private IFileProvider _contentRootFileProvider;
        private string _contentRootPath;
        private string _environmentName;

        public string ApplicationName { get => _applicationName;  set => _applicationName = value; }
        /// <summary>
        /// This provider is stored separately from ContentRootPath, so setting one never updates
        /// the other.
        /// </summary>
        public IFileProvider ContentRootFileProvider { get => _contentRootFileProvider; set => _contentRootFileProvider = value; }
        public string ContentRootPath { get => _contentRootPath; set => _contentRootPath = value; }
        public string EnvironmentName { get => _environmentName; set => _environmentName = value; }
    }
}
