/*
 * Builds a layered configuration from JSON files, user secrets, environment variables and
 * command-line arguments, where each source added later overrides keys from earlier ones. The
 * optional callback runs last, so any sources it adds take precedence over all of these.
 */
using System;
using System.IO;
using Microsoft.Extensions.Configuration;

internal static class ConfigurationHelper
{
    public static IConfigurationRoot BuildConfiguration(ConfigurationOptions options = null, Action<IConfigurationBuilder> configure = null)
    {
        IConfigurationBuilder configurationBuilder;
        if (options == null)
            options = new ConfigurationOptions();

        // The fallback is written back into the caller's options object, so a passed instance ends
        // up holding the current directory.
        if (StringHelper.IsNullOrEmpty(options.BasePath))
            options.BasePath = Directory.GetCurrentDirectory();

        configurationBuilder = new ConfigurationBuilder().SetBasePath(options.BasePath).AddJsonFile(options.FileName + ".json", true, true);

        if (!StringHelper.IsNullOrEmpty(options.EnvironmentName))
            configurationBuilder = configurationBuilder.AddJsonFile(options.FileName + "." + options.EnvironmentName + ".json", true, true);

        // User secrets are added only for an exact, case-sensitive "Development" name, and an
        // explicit secrets id wins over the assembly lookup.
        if (options.EnvironmentName == "Development")
        {
            if (options.UserSecretsId != null)
                configurationBuilder.AddUserSecrets(options.UserSecretsId);
            else if (options.Assembly != null)
                configurationBuilder.AddUserSecrets(options.Assembly, true);
        }

        configurationBuilder = configurationBuilder.AddEnvironmentVariables(options.EnvironmentVariablesPrefix);

        if (options.Arguments != null)
            configurationBuilder = configurationBuilder.AddCommandLine(options.Arguments);

        if (configure != null)
            configure(configurationBuilder);

        return configurationBuilder.Build();
    }
}
