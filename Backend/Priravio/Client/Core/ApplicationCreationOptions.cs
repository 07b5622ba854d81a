/*
 * Bundles what is needed to create an application: the caller's service collection, a new plug-in
 * source list and new configuration builder options, plus a flag for skipping service
 * configuration. All of them are fixed when the object is built except the flag.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Localization;
namespace Priravio.Client.Core {
    internal class ApplicationCreationOptions {
        private readonly IServiceCollection services;
        private readonly PlugInSourceList plugInSources;
        private readonly ConfigurationBuilderOptions configuration;
        /// <summary>
        /// Starts false and is the only member that can change after construction.
        /// </summary>
        private bool skipConfigureServices = false;
        public IServiceCollection Services {
            get { return services; }
        }
        public PlugInSourceList PlugInSources {
            get { return plugInSources; }
        }
        public ConfigurationBuilderOptions Configuration {
            get { return configuration; }
        }
        public bool SkipConfigureServices {
            get { return skipConfigureServices; }
            set { skipConfigureServices = value; }
        }
        /// <summary>
        /// The caller's collection is stored as passed through Check.NotNull, while the plug-in
        /// sources and configuration options are created new for each instance.
        /// </summary>
        public ApplicationCreationOptions(IServiceCollection services) {
            this.services = Check.NotNull<IServiceCollection>(services, "services");
            plugInSources = new PlugInSourceList();
            configuration = new ConfigurationBuilderOptions();
        }
    }
}
