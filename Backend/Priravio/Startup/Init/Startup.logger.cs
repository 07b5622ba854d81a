/*
 * Keeps two separate sets of logs. Direct Log calls add to a thread-safe bag and refresh a list
 * snapshot returned by AllLogs. Process asks each injected startup log provider for logs about an
 * assembly context and tags each log with its provider's type. It then stores every collected log,
 * plus a filtered subset, for GetStartupLogs and GetFilteredStartupLogs, which return null until
 * Process completes.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Runtime.Loader;
using Priravio.Core;
using Priravio.Core.Abstraction;
using Priravio.Core.Abstraction.Eventing;
using Microsoft.Extensions.Logging;

namespace Priravio.Startup.Init
{
    internal class LanroroLogger : ILanroroLogger, IContextProcessor, ILoggerSink
    {
        /// <summary>
        /// Holds only directly logged entries; logs gathered by Process are never merged into it.
        /// </summary>
        private ConcurrentBag<LanroroLog> logs = new ConcurrentBag<LanroroLog>();
        private List<LanroroLog> logsCache = new List<LanroroLog>();
        
        private readonly IStartupLogProvider[] loggers;
        private List<Entry<LanroroLog>> entries;
        private LanroroLog[] allLogs;
        private LanroroLog[] filteredLogs;

        public LanroroLogger(IEnumerable<IStartupLogProvider> loggers) => this.loggers = loggers.ToArray();
        
        public void Log(Exception ex)
        {
            logs.Add(LanroroLog.Create(ex.Message, ex));
            // Rebuilds the snapshot on every add, so AllLogs hands out a list that later Log calls
            // replace rather than modify; ConcurrentBag does not keep insertion order.
            logsCache = [.. logs];
        }
        public void Log(LanroroLog lanroroLog)
        {
            logs.Add(lanroroLog);
            logsCache = [.. logs];
        }
        void ILanroroLogger.Log(LogLevel level, string message, Exception exception = null)
        {
            Log(LanroroLog.Create(level, message, exception));
        }
        public LanroroLog[] GetStartupLogs() => allLogs;
        public LanroroLog[] GetFilteredStartupLogs() => filteredLogs;

        public List<LanroroLog> AllLogs() => logsCache;

        [System.Diagnostics.DebuggerStepThrough]
        private async Task<List<Entry<LanroroLog>>> CollectLogs<T>(LanroroAssemblyContext context) where T : IStartupLogProvider
        {
            var collected = new List<Entry<LanroroLog>>();
            await CollectLogs<T>(collected, context);
            return collected;
        }

        [System.Diagnostics.DebuggerStepThrough]
        private async Task CollectLogs<T>(List<Entry<LanroroLog>> collected, LanroroAssemblyContext context) where T : IStartupLogProvider
        {
            // Providers are awaited one after another in injection order, and a provider returning
            // null adds nothing.
            foreach (var provider in loggers.OfType<T>())
            {
                var providedLogs = await provider.GetLogsAsync(context);
                if (providedLogs != null)
                {
                    collected.AddRange(providedLogs.Select(i => new Entry<LanroroLog>(i, provider.GetType())));
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThrough]
        public async Task Process(LanroroAssemblyContext context)
        {
            var collected = await CollectLogs<IStartupLogProvider>(context);
            entries = collected;

            allLogs = collected.Select(i => i.Value).ToArray();
            // A log is kept if its provider implements IStartupWarningProvider or its level is
            // Warning or higher; an Information log from a plain provider is dropped.
            filteredLogs = collected
                .Where(i => typeof(IStartupWarningProvider).IsAssignableFrom(i.ProviderType) || i.Value.GetLogLevel() >= LogLevel.Warning)
                .Select(i => i.Value)
                .ToArray();
        }

        /// <summary>
        /// Keeps the concrete provider type alongside each log so the filter can still check it
        /// after all providers' logs are flattened.
        /// </summary>
        private struct Entry<T>
        {
            public T Value;
            public Type ProviderType;

            public Entry(T value, Type providerType)
            {
                Value = value;
                ProviderType = providerType;
            }
        }
    }
}
