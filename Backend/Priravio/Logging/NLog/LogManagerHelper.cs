using System;
using System.Reflection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;

namespace Priravio.Logging.NLog
{
    internal static class LogManagerHelper
    {
        /// <summary>
        /// Loads the NLog configuration file into the shared log factory, with <c>${var:configDir}</c> set to the profile directory.
        /// </summary>
        public static LogFactory InitLogger(string configFilePath, string configDir, Action<ISetupBuilder> setup)
        {
            var builder = LogManager.Setup();
            builder.SetupExtensions(e => e.RegisterAssembly(typeof(LogManagerHelper).GetTypeInfo().Assembly));
            setup?.Invoke(builder);
            builder.LoadConfigurationFromFile(configFilePath, optional: false);

            var factory = builder.LogFactory;
            factory.Configuration.Variables["configDir"] = configDir;
            factory.ReconfigExistingLoggers();
            return factory;
        }

        /// <summary>
        /// Makes the given NLog provider the host's only logger provider.
        /// </summary>
        public static IHostBuilder UseLoggerProvider(IHostBuilder builder, NLogLoggerProvider loggerProvider)
        {
            return builder.ConfigureLogging(logging =>
            {
                logging.ClearProviders();
                logging.AddProvider(loggerProvider);
            });
        }
    }
}
