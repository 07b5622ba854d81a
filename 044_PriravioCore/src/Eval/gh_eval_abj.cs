using System;
using System.IO;
using Microsoft.Extensions.Configuration;

internal static class gh_eval_abj
{
    public static IConfigurationRoot eval_a(gh_eval_abk options = null, Action<IConfigurationBuilder> configure = null)
    {
        IConfigurationBuilder configurationBuilder;
        if (options == null)
            options = new gh_eval_abk();

        if (gh_eval_ws.eval_h(options.eval_j()))
            options.eval_i(Directory.GetCurrentDirectory());

        configurationBuilder = new ConfigurationBuilder().SetBasePath(options.eval_j()).AddJsonFile(options.eval_l() + ".json", true, true);

        if (!gh_eval_ws.eval_h(options.eval_k()))
            configurationBuilder = configurationBuilder.AddJsonFile(options.eval_l() + "." + options.eval_k() + ".json", true, true);

        if (options.eval_k() == "Development")
        {
            if (options.eval_m() != null)
                configurationBuilder.AddUserSecrets(options.eval_m());
            else if (options.eval_n() != null)
                configurationBuilder.AddUserSecrets(options.eval_n(), true);
        }

        configurationBuilder = configurationBuilder.AddEnvironmentVariables(options.eval_i());

        if (options.eval_h() != null)
            configurationBuilder = configurationBuilder.AddCommandLine(options.eval_h());

        if (configure != null)
            configure(configurationBuilder);

        return configurationBuilder.Build();
    }
}
