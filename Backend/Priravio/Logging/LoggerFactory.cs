/*
 * Hands out loggers from process-wide providers and starts the main provider in the background.
 * GetLoggerProvider installs a wrapper as Master at once. CreateLoggerProvider then loads a
 * provider by reflection, falling back to the slave assembly and then to DefaultLoggerProvider,
 * and finally makes that provider Master. Until Master is set, GetLogger returns an EmptyLogger.
 */
using System;
using System.Threading.Tasks;

namespace Priravio.Logging;

/// <summary>
/// 日志组件工厂
/// </summary>
public static class LoggerFactory
{
    private static LoggerProvider? Master;
    /// <summary>
    /// When Slave is set its loggers take precedence; GetLogger falls back to Master only when
    /// Slave is null or returns null.
    /// </summary>
    private static LoggerProvider? Slave;

    /// <summary>
    /// master 日志组件提供者
    /// </summary>
    public static LoggerProvider? MasterProvider => Master;

    /// <summary>
    /// slave 日志组件提供者
    /// </summary>
    public static LoggerProvider? SlaveProvider => Slave;

    /// <summary>
    /// 获取日志组件
    /// </summary>
    /// <param name="loggerType"></param>
    /// <returns></returns>
    public static ILogger GetLogger(Type loggerType)
    {
        if (Master is null)
            return new EmptyLogger();

        var logger = Slave?.GetLogger(loggerType);

        return logger ?? Master.GetLogger(loggerType);
    }

    /// <summary>
    /// 获取日志组件
    /// </summary>
    /// <param name="loggerName"></param>
    /// <returns></returns>
    public static ILogger GetLogger(string loggerName)
    {
        if (Master is null)
            return new EmptyLogger();

        var logger = Slave?.GetLogger(loggerName);

        return logger ?? Master.GetLogger(loggerName);
    }

    /// <summary>
    /// 获取日志组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static ILogger GetLogger<T>()
    {
        if (Master is null)
            return new EmptyLogger();

        var logger = Slave?.GetLogger<T>();

        return logger ?? Master.GetLogger<T>();
    }

    /// <summary>
    /// 设置日志组件提供者
    /// </summary>
    /// <param name="loggerProvider"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public static void SetLoggerProvider(LoggerProvider loggerProvider)
    {
        if (loggerProvider == null)
            throw new ArgumentNullException(nameof(loggerProvider));

        Master = loggerProvider;
    }


    #region LoggerProvider
    /// <summary>
    /// 获取 master 日志组件提供者
    /// </summary>
    /// <returns></returns>
    public static object GetLoggerProvider()
    {
        var masterLoggerProvider = new MasterLoggerProvider();
        // Master is assigned before setup starts, so loggers requested in the meantime come from
        // this wrapper rather than from EmptyLogger.
        Master = masterLoggerProvider;
        // This call is not awaited: control returns here at the first incomplete await, and the
        // task's result is never observed.
        _ = CreateLoggerProvider(masterLoggerProvider);

        return masterLoggerProvider;
    }

    private static async Task<LoggerProvider> CreateLoggerProvider(MasterLoggerProvider masterLoggerProvider)
    {
        LoggerProvider provider;
        try
        {
            // Because this is an async method, failures while loading the assembly or initializing
            // are caught by the catch below rather than reaching GetLoggerProvider.
            provider = LoggerFactoryInitializer.Master();
            await provider.InitializeAsync().ConfigureAwait(false);

            masterLoggerProvider.SetProvider(provider);
        }
        catch (Exception ex)
        {
            try
            {
                provider = LoggerFactoryInitializer.Slave();
                await provider.InitializeAsync().ConfigureAwait(false);

                // The master failure is logged through the slave, which is the first provider
                // known to work at this point.
                provider.GetLogger(nameof(MasterLoggerProvider)).Error($"初始化 master 日志组件，失败，{ex.Message}", ex);
            }
            catch (Exception)
            {
                // Last resort when the slave also fails; the slave's exception is discarded.
                provider = new DefaultLoggerProvider();
            }

            masterLoggerProvider.SetProvider(provider);
        }

        // Master now points at the concrete provider instead of the wrapper created in
        // GetLoggerProvider.
        SetLoggerProvider(provider);

        return provider;
    }
    #endregion
}
