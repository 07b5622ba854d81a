/*
 * Starts the backend process. It reads command-line and environment configuration and resolves a
 * profile directory. It makes sure setting.json and NLog.config exist there, writing defaults from
 * built-in values or from a template when either is missing. It then builds and runs a generic
 * host with a web server. Main and the public CreateHostBuilder run the same preparation chain
 * (startup option, then NLog, then a logger provider) before CreateHostBuilderInternal picks
 * server URLs, wires Windsor as the container and starts boot startup on a background task whose
 * results fill deferred singletons.
 */
using Exceptionless;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Extensions.Logging;
using Priravio;
using Priravio.Diagnostics;
using Priravio.Logging;
using Priravio.Logging.NLog;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa;
using VeltaZa.Backend;
using VeltaZa.Backend.App;
using VeltaZa.Backend.Startup;
using Path = System.IO.Path;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using Priravio.Utils;
using Microsoft.Extensions.Hosting;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.AspNetCore.Builder;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Options;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.Application.Startup;

public class ProgramRunner
{
    public static async Task Main(string[] args)
    {
        // Only command-line arguments and environment variables are available here; setting.json
        // is layered on later, once the profile directory is known.
        var cfgFromArgs = GetConfigurationFromCommandLine(args);
        var profileDirectory = EnvironmentInfo.GetProfileDirectory(cfgFromArgs);
        DefaultValues.Init(cfgFromArgs, profileDirectory);

        EnvironmentInfo.ProfileDirectory = profileDirectory;

        var execDir = AppContext.BaseDirectory.AsNonNullable();

        // Settings are loaded before NLog because a newly generated NLog.config takes its
        // auto-send level from the diagnostic option.
        var startupOptStruct = GetStartupOption(profileDirectory, cfgFromArgs);
        var logFactory = ConfigureNLog(profileDirectory, execDir, startupOptStruct.Option);
        var loggerProvider = NewLoggerProvider(logFactory);
        // No log sink exists if this fails, so the error goes to the console and is rethrown.
        NLog.Logger logger;
        try
        {
            logger = logFactory.GetLogger(nameof(Startup));
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed init logger");
            Console.WriteLine(ex);
            throw;
        }

        var microsoftLogger = loggerProvider.CreateLogger(nameof(Startup));

        // Either key is accepted and the first one present wins. A trailing percent sign is
        // stripped, so "50%" and "50" both give 50; an unparsable value is logged, flushed and
        // aborts startup.
        var cpuLimit = cfgFromArgs.GetValue<string>("cpu-limit") ?? cfgFromArgs.GetValue<string>("cpu-limit-percentage");
        if (cpuLimit != null)
        {
            if (!float.TryParse(cpuLimit.TrimEnd('%'), out var cpuLimitPercent))
            {
                var errmsg = $"Invalid cpu-limit argument: " + cpuLimit + ", couldn't be parsed to float";
                logger.Error(errmsg);
                logger.Factory.Flush();
                throw new AppException(errmsg);
            }
            logger.Info($"Applying cpu-limit (from command-line arguments): {cpuLimitPercent}%");
            CpuLimit.SetCpuLimitPercent(cpuLimitPercent, microsoftLogger);
        }

        try
        {
            // Building sits inside the try, so configuration and container errors reach the same
            // exit-code handling as run-time failures.
            var host = BuildHost(args, profileDirectory, loggerProvider, startupOptStruct);
            await host.RunAsync();
        }
        catch (Exception e)
        {
            ErrorExitCode? errorExitCode = null;

            // Only socket errors get a named code: such a failure logs "Code:
            // SocketErrorAccessDenied" and exits with 10013. Every other exception leaves the code
            // empty and exits with -1.
            if (global::Priravio.Utils.Utils.IsSocketError(e)) // port already used
            {
                errorExitCode = new ErrorExitCode("SocketErrorAccessDenied", 10013);
            }

            logger.Error(e, $"Program exited with error, Code: {errorExitCode?.ErrorCode}, {e.Message}");
            // Flushing first lets buffered log targets write before Environment.Exit ends the
            // process.
            logger.Factory.Flush();

            Console.WriteLine(e);

            Environment.Exit(errorExitCode?.ExitCode ?? -1);
        }
    }

    /// <summary>
    /// Repeats Main's preparation but skips DefaultValues.Init, the cpu limit and the exit-code
    /// handling, and returns the builder unbuilt.
    /// </summary>
    public static IHostBuilder CreateHostBuilder(string[] args)
    {
        var cfgFromArgs = GetConfigurationFromCommandLine(args);
        var profileDirectory = EnvironmentInfo.GetProfileDirectory(cfgFromArgs);
        EnvironmentInfo.ProfileDirectory = profileDirectory;

        var execDir = AppContext.BaseDirectory.AsNonNullable();

        var startupOptStruct = GetStartupOption(profileDirectory, cfgFromArgs);
        var logFactory = ConfigureNLog(profileDirectory, execDir, startupOptStruct.Option);

        return CreateHostBuilder(args, profileDirectory, NewLoggerProvider(logFactory), startupOptStruct);
    }

    /// <summary>
    /// Creates setting.json when the profile directory or the file is missing. It then layers
    /// arguments, the file and environment variables, and binds the "Startup" section.
    /// </summary>
    private static StartupOptionInfo GetStartupOption(DirectoryPath profileDirectory,
        IConfigurationRoot cfgFromArgs)
    {
        var profileSettingPath = GetProfileSettingPath(profileDirectory.Path);

        if (!profileDirectory.Exists || !File.Exists(profileSettingPath))
        {
            // The instance id is the local time as yyyyMMddHHmm, an underscore, and a new GUID's
            // 32 hex digits with the first 6 dropped, leaving 26.
            WriteDefault($"{DateTime.Now:yyyyMMddHHmm}_{Guid.NewGuid().ToString("N").Substring(6)}", cfgFromArgs, profileDirectory,
                profileSettingPath);
        }

        // Later sources override earlier ones, so environment variables beat setting.json, which
        // beats command-line values; the file is optional and reloads on change.
        var cfgFromAll = GetConfigurationFromAll(cfgFromArgs, profileDirectory.Path, profileSettingPath);
        var config = cfgFromAll.GetSection("Startup");

        var startupOpt = config.Get<StartupOption>();
        // Binding yields null when the Startup section is absent or empty, so a setting file
        // without it stops startup here.
        if (startupOpt == null)
        {
            throw new AppException($"Invalid ProfileSetting '{profileSettingPath}'");
        }

        // A generated id lives only in the returned option; the file on disk is left unchanged.
        if (startupOpt.AppInstanceId == null)
        {
            startupOpt.AppInstanceId = DateTime.Now.ToString("yyyyMMddHHmm") + "_" + Guid.NewGuid().ToString("N").Substring(6);
        }

        return new StartupOptionInfo(cfgFromAll, startupOpt);
    }

    private static void WriteDefault(string appInstanceId, IConfigurationRoot cfgFromArgs,
        DirectoryPath profileDirectory, string settingPath)
    {
        var setting = cfgFromArgs.GetValue<string>("url");
        var port = 8000;
        if (setting != null && Uri.TryCreate(setting, UriKind.Absolute, out var settingUri))
        {
            port = settingUri.Port;
        }
        else
        {
            // Needed for definite assignment when setting is null, because TryCreate then never
            // runs.
            settingUri = null;
        }

        var startupOpt = new StartupOption(appInstanceId, profileDirectory.Path,
            new BackendOption
            {
                Port = port + 1
            }, new FrontendOption
            {
                RunAsAdmin = false,
                InstallAsService = false,
                Port = port,
                Urls = new[] { setting != null && settingUri != null ? setting : OperatingSystem.IsLinux() ? $"http://0.0.0.0:{port}" : $"http://127.0.0.1:{port}" },
                ServiceName = "DrasaTec_Backend"
            }, new DiagnosticOption { AutoSendLogLevel = LogLevel.None }, false);

        var defaultBody = JsonSerializer.Serialize(new StartupSettingWrapper<StartupOption>(startupOpt),
            new JsonSerializerOptions { WriteIndented = true });
        // Any write failure is replaced by an AppException naming the path; the original exception
        // is not attached.
        try
        {
            File.WriteAllText(settingPath, defaultBody);
        }
        catch (Exception)
        {
            throw new AppException(
                $"Invalid ProfileDirectory & Setting, '{settingPath}' not exists, and failed to create it");
        }
    }

    /// <summary>
    /// profileTemplateDir receives the executable directory from callers. An existing NLog.config
    /// is never overwritten, so edits to it survive restarts; only a missing one is generated.
    /// </summary>
    private static LogFactory ConfigureNLog(DirectoryPath profileDirectory, string profileTemplateDir,
        StartupOption startupOption)
    {
        string GetLogConfigFilePath(DirectoryPath profileDirectoryPath)
        {
            return Path.Combine(profileDirectoryPath.Path, "NLog.config");
        }

        var logConfigFilePath = GetLogConfigFilePath(profileDirectory);
        if (!profileDirectory.Exists || !File.Exists(logConfigFilePath))
        {
            // The generated file is written into the profile directory, so that directory must
            // already exist at this point.
            Assertion.Assert(profileDirectory.Exists);
            var autoSendLevel = startupOption.DiagnosticOption?.AutoSendLogLevel ?? LogLevel.None;

            var templateLogPath = Path.Combine(profileTemplateDir, "NLog.config");
            // The template's two placeholders are replaced textually with the slash-terminated
            // profile path and the auto-send level name, which is "None" when no diagnostic option
            // is set.
            var content = File.ReadAllText(templateLogPath)
                .Replace("@(ProfileDirectory)", profileDirectory.PathWithSlash)
                .Replace("@(AutoSendLogLevel)", autoSendLevel.ToString());
            File.WriteAllText(logConfigFilePath, content);
        }

        // Hiding these logging wrapper types and the Microsoft logging extensions assembly makes
        // NLog's call-site information point at the code that logged rather than at the adapter
        // frames.
        return LogManagerHelper.InitLogger(logConfigFilePath, profileDirectory.Path, (setup) =>
        {
            setup.SetupLogFactory((x) =>
            {
                x.AddCallSiteHiddenAssembly(typeof(Microsoft.Extensions.Logging.LoggerExtensions).GetTypeInfo().Assembly);
                x.AddCallSiteHiddenClassType(typeof(NLogLogger));
                x.AddCallSiteHiddenClassType(typeof(NLogLoggerWrapper));
                x.AddCallSiteHiddenClassType(typeof(NLogger));
            });
        });
    }

    private static NLogLoggerProvider NewLoggerProvider(LogFactory loggerFactory)
    {
        return new NLogLoggerProvider(new NLogProviderOptions(), loggerFactory);
    }

    /// <summary>
    /// Pairs a label written to the log with the numeric process exit code.
    /// </summary>
    private struct ErrorExitCode
    {
        public string ErrorCode;
        public int ExitCode;

        public ErrorExitCode(string errorCode, int exitCode)
        {
            ErrorCode = errorCode;
            ExitCode = exitCode;
        }
    }

    private static IHost BuildHost(string[] args, DirectoryPath profileDirectory,
        NLogLoggerProvider loggerFactory, StartupOptionInfo startupOpt)
    {
        var builder = CreateHostBuilder(args, profileDirectory, loggerFactory, startupOpt);
        return builder.Build();
    }

    private static IHostBuilder CreateHostBuilder(string[] args, DirectoryPath profileDirectory, NLogLoggerProvider loggerFactory, StartupOptionInfo startupOpt)
    {
        return CreateHostBuilderInternal(args, profileDirectory, loggerFactory, startupOpt);
    }

    private static IHostBuilder CreateHostBuilderInternal(string[] args, DirectoryPath profileDirectory,
        NLogLoggerProvider loggerProvider, StartupOptionInfo startupOptInfo)
    {
        // Extension assemblies from the profile's UserExtensions folder are loaded before any
        // service registration runs.
        AssemblyAutoLoader.LoadFromDir(Path.Combine(profileDirectory.Path, "UserExtensions"));

        // Several URLs may be given, separated by ';' or ','.
        var ASPNETCORE_URLS =
            Environment.GetEnvironmentVariable("ASPNETCORE_URLS")?.Split(new[] { ';', ',' });
        var isContainerEnv = ContainerEnvironment.GetIsContainerEnv();
        var portSetting = ContainerEnvironment.GetPortSetting();

        var URLS = new[]
        {
            $"http://*:{portSetting ?? (isContainerEnv ? 6006 : 8000)}"
        };

        var startupOpt = startupOptInfo.Option;
        var settingUrls = startupOpt.Backend?.Urls;

        var serverUrls = portSetting != null ? URLS : !isContainerEnv ? (ASPNETCORE_URLS ?? settingUrls ?? URLS) : URLS;

        // Relative paths used later then resolve against the executable directory rather than
        // wherever the process was launched from.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);

        var startupConfig = startupOptInfo.Config;

        // Falls back to "auto" when the key is absent.
        var startupType = startupConfig.GetValue<string>("Startup.StartupType") ?? "auto";
        var logger = loggerProvider.CreateLogger("PrepareStartup");

        var hostBuilder = Host.CreateDefaultBuilder(args).ConfigureAppConfiguration((_, config) =>
        {
            // db.config in the profile directory is optional and reloads on change.
            config.Add(new DbConfigurationSource
            {
                FilePath = Path.Combine(profileDirectory.Path, "db.config"),
                Optional = true,
                ReloadOnChange = true
            });
        }).UseServiceProviderFactory<IWindsorContainer>(new WindsorServiceProviderFactory());

        hostBuilder = HostBuilderHelper.Configure(hostBuilder, null);

        hostBuilder = LogManagerHelper.UseLoggerProvider(hostBuilder, loggerProvider)
            .ConfigureServices((context, services) =>
            {
                var configuration = context.Configuration;
                var environment = context.HostingEnvironment;
                services.AddSingleton(configuration);
                // With Ignore, an exception thrown by a background service does not stop the host.
                services.Configure<HostOptions>(hostOptions => { hostOptions.BackgroundServiceExceptionBehavior = BackgroundServiceExceptionBehavior.Ignore; });

                // Replace swaps out any existing IInitLoggerProvider registration, so the provider
                // built from the profile's NLog.config is the one resolved.
                services.Replace(ServiceDescriptor.Singleton<IInitLoggerProvider>(new InitLoggerProviderWrapper(loggerProvider)));

                services.AddSingleton<IOptions<StartupOption>>(new SimpleOptions<StartupOption>(startupOpt));

                // These placeholders are registered as singletons at once so the container can be
                // built while boot startup runs. Their instances are set only after
                // BootStartupManager.Create succeeds and stay unset if it fails.
                var deferredApplicationStartupOptionInfo = new DeferredInitialized<ApplicationStartupOptionInfo>();
                var deferredBootStartupResultAccessor = new DeferredInitialized<BootStartupResultAccessor>();
                var deferredBootStartupManager = new DeferredInitialized<BootStartupManager>();

                var bootTaskSource = new TaskCompletionSource<BootStartupResult>();
                services.AddSingleton(new HostInitializationTracker(bootTaskSource));

                services.AddSingleton(deferredApplicationStartupOptionInfo.Create());
                services.AddSingleton(deferredBootStartupResultAccessor.Create());
                services.AddSingleton(deferredBootStartupManager.Create());

                VeltaZaServiceCollectionBuilder.Setup(services, configuration, environment);

                // Boot startup runs on a thread-pool task, concurrently with the rest of host
                // building and startup. The rethrow only faults this discarded task; failure is
                // reported through bootTaskSource.
                _ = Task.Run(() =>
                {
                    try
                    {
                        var (startupManager, bootStartupResult) = BootStartupManager.Create(profileDirectory, startupType,
                            startupOpt, configuration, environment, loggerProvider).GetAwaiter().GetResult();

                        deferredApplicationStartupOptionInfo.Instance = new ApplicationStartupOptionInfo(profileDirectory.Path, startupOpt);
                        deferredBootStartupResultAccessor.Instance = new BootStartupResultAccessor(bootStartupResult);
                        deferredBootStartupManager.Instance = startupManager;
                        // The result is set after all three instances are assigned, so code
                        // awaiting the tracker sees them populated.
                        bootTaskSource.SetResult(bootStartupResult);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "Prepare startup error");
                        bootTaskSource.SetException(ex);
                        throw;
                    }
                });
            })
            .ConfigureWebHostDefaults(builder =>
            {
                // The merged startup configuration (arguments, setting.json, environment) also
                // becomes web host configuration.
                builder.UseConfiguration(startupOptInfo.Config);
                builder.UseUrls(serverUrls).UseStartup<FullApplicationStartup>();
            });

        bool IsWindowsService()
        {
            return WindowsServiceHelpers.IsWindowsService();
        }

        // Under the Windows service manager the host uses service lifetime; otherwise it uses
        // console lifetime, with startup status messages kept on.
        if (IsWindowsService())
        {
            hostBuilder.UseWindowsService();
        }
        else
        {
            hostBuilder.UseConsoleLifetime(opts => opts.SuppressStatusMessages = false);
        }

        return hostBuilder;
    }

    /// <summary>
    /// A null args array is treated as empty; environment variables are layered over the arguments.
    /// </summary>
    private static IConfigurationRoot GetConfigurationFromCommandLine(string[] args)
    {
        var configurationBuilder = new ConfigurationBuilder().AddCommandLine(args ?? new string[0])
            .AddEnvironmentVariables();
        return configurationBuilder.Build();
    }

    private static IConfigurationRoot GetConfigurationFromAll(IConfiguration configuration, string profileDirectory, string settingPath)
    {
        var configurationBuilder = new ConfigurationBuilder().AddConfiguration(configuration)
            .AddJsonFile(settingPath, true, true)
            .AddEnvironmentVariables();
        return configurationBuilder.Build();
    }

    private static string GetProfileSettingPath(string profileDirectory)
    {
        return Path.Combine(profileDirectory, "setting.json");
    }
}

/// <summary>
/// Carries the merged configuration together with the Startup option bound from it, so later steps
/// read both from one place.
/// </summary>
internal class StartupOptionInfo
{
    private IConfigurationRoot _config;
    private StartupOption _startupOption;

    public StartupOptionInfo(IConfigurationRoot config, StartupOption startupOption)
    {
        Config = config;
        Option = startupOption;
    }

    public IConfigurationRoot Config
    {
        get => _config;
        set => _config = value;
    }

    public StartupOption Option
    {
        get => _startupOption;
        set => _startupOption = value;
    }
}
