/*
 * Lets any logger holder write messages through two extension methods, and provides two holders:
 * one that creates its own console logger, and one that wraps a logger passed in.
 */
namespace Priravio.Core.logging;

internal static class PriravioLoggerExtensions
{
    /// <summary>
    /// Throws NullReferenceException if the holder or its Logger is null.
    /// </summary>
    public static void LogLine(this IHasPriravioLogger logger, string message)
        => logger.Logger.WriteLine(message);

    public static void Log(this IHasPriravioLogger logger, string message)
        => logger.Logger.Write(message);
}

internal class DefaultLoggerHolder : IHasPriravioLogger
    {
        /// <summary>
        /// Each holder instance creates its own console logger, passing null for both arguments.
        /// </summary>
        readonly IPriravioLogger logger = new PriravioConsoleLogger(null, default(int?));
        public IPriravioLogger Logger => logger;
    }

internal class PriravioLoggerHolder : IHasPriravioLogger
{
    readonly IPriravioLogger logger;

    public PriravioLoggerHolder(IPriravioLogger logger)
    {
        // Stored as given, null included, and never replaced.
        this.logger = logger;
    }

    public IPriravioLogger Logger => logger;
}
