/*
 * Entry point that prints a banner, hides the console when a noconsole setting is present, then
 * hands the unchanged arguments to ProgramRunner.Main and awaits it.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Threading.Tasks;
using VeltaZa.Backend.Application.Startup;

namespace DrasaTec.Backend.Application.Elevate
{
    public class Program
    {
        [STAThread]
        public static async Task Main(string[] args)
        {
            Console.WriteLine("Elevate...");

            // Read noconsole option
            var config = GetConfigurationFromCommandLine(args);
            // Any value triggers hiding, including one from an environment variable.
            if(config.GetValue<string>("noconsole") != null)
            {
                VeltaZa.Common.ConsoleUtility.HideConsole();
            }

            await ProgramRunner.Main(args);
        }

        public static IConfigurationRoot GetConfigurationFromCommandLine(string[] args)
        {
            // Environment variables are added last, so they override command-line values with the
            // same key.
            return new ConfigurationBuilder()
                .AddCommandLine(args ?? Array.Empty<string>())
                .AddEnvironmentVariables()
                .Build();
        }
    }
}
