/*
 * Wires NLog into either a generic or a web host builder. Each UseNLog overload registers a
 * logging callback, which runs when the host builds logging and passes nlogDir and the host
 * environment to ConfigureNLog. ConfigureNLog chooses a config file, registers this assembly with
 * NLog, loads the file and adds it as the logging provider. It then sets a configDir variable and
 * marks completion in the shared static flag.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Reflection;
using NLog;
using NLog.Config;
using NLog.Web;

namespace Priravio.Logging.NLog
{
    internal static class NLogBuilderExtensions
    {
        #region Configurer

        /// <summary>
        /// Becomes true only after ConfigureNLog has run to its end, so it stays false if loading
        /// throws.
        /// </summary>
        public static bool isNLogConfigurerLoaded { get; private set; }

        #endregion

        #region IHostBuilder

        /// <summary>
        /// Setup NLog for Dependency injection
        /// </summary>
        public static IHostBuilder UseNLog(this IHostBuilder builder, string nlogDir)
        {
            builder.ConfigureLogging(ConfigureLogging);

            return builder;

            #region Functions

            void ConfigureLogging(HostBuilderContext hostContext, ILoggingBuilder logging)
            {
                ConfigureNLog(nlogDir, logging, hostContext.HostingEnvironment);
            }

            #endregion
        }

        #endregion

        #region IWebHostBuilder

        /// <summary>
        /// Setup NLog for Dependency injection
        /// </summary>
        public static IWebHostBuilder UseNLog(this IWebHostBuilder builder, string nlogDir)
        {
            builder.ConfigureLogging(ConfigureLogging);

            return builder;

            #region Functions

            void ConfigureLogging(WebHostBuilderContext hostContext, ILoggingBuilder logging)
            {
                ConfigureNLog(nlogDir, logging, hostContext.HostingEnvironment);
            }

            #endregion
        }

        #endregion

        #region Local Functions

        static void ConfigureNLog(string nlogDir, ILoggingBuilder logging, IHostEnvironment env)
        {
            string path = Path.Combine(nlogDir, "NLog.config");
            string configDir;

            #region Condition

            // Prefer NLog.config in nlogDir, or fall back to App_Data/NLog-initial.config under
            // the content root; configDir follows the chosen directory.
            if (File.Exists(path))
                configDir = nlogDir;
            else
            {
                configDir = env.ContentRootPath;
                path = Path.Combine(configDir, "App_Data", "NLog-initial.config");
            }

            #endregion

            // must be initialized first
            RegisterAssembly(typeof(NLogBuilderExtensions).GetTypeInfo().Assembly);
            LoggingConfiguration? nlogConfig = LogManager.LoadConfiguration(path).Configuration;

            logging.AddNLog(nlogConfig);

            // Set on both the loaded configuration and the LogManager's current one, so that
            // either object resolves configDir the same way.
            nlogConfig.Variables["configDir"] = configDir;
            LogManager.Configuration.Variables["configDir"] = configDir;

            isNLogConfigurerLoaded = true;
        }

        /// <summary>
        /// Makes the assembly's NLog items usable in config files, and skips its frames when NLog
        /// looks up call sites.
        /// </summary>
        static void RegisterAssembly(Assembly assembly)
        {
            ConfigurationItemFactory.Default.RegisterItemsFromAssembly(assembly);
            LogManager.AddHiddenAssembly(assembly);
        }

        #endregion
    }
}
