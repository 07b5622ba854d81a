/*
 * Builds diagnostics objects and their loggers, and flattens recorded traces into flat lists or a
 * single trace object. Extension methods on IServiceScopeContext resolve the registered
 * IDiagnosticsProvider, which in turn calls the static CreateDiagnostics overloads here.
 * CreateTraceObject and CollectEntries read the given diagnostics and then its direct children
 * only. Grandchildren are not visited.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics.Trace;

namespace Priravio
{
    internal static class DiagnosticsExtensions
    {
        public static IDiagnostics GetDiagnostics<T>(this IServiceScopeContext services, T owner)
        {
            return ServiceScopeContextExtensions.GetRequiredService<IDiagnosticsProvider>(services).CreateDiagnostics(owner);
        }

        public static IDiagnostics GetDiagnostics<T>(this IServiceScopeContext services, T owner, string name)
        {
            return ServiceScopeContextExtensions.GetRequiredService<IDiagnosticsProvider>(services).CreateDiagnostics(owner, name);
        }

        /// <summary>
        /// Merges errors, warnings and debug messages from the diagnostics and each direct child
        /// into one object named "Aggregate." plus the service name. The parent's entries come
        /// first, then each child's in enumeration order.
        /// </summary>
        public static TraceObject CreateTraceObject(IDiagnostics diagnostics)
        {
            var trace = new TraceObject($"Aggregate.{diagnostics.GetServiceName()}");
            var current = diagnostics;
            AddTraces(current, trace);
            var children = current.GetChildren();
            // A null or empty child collection returns the trace holding only the parent's
            // entries.
            if (children is not { Count: > 0 })
            {
                return trace;
            }
            foreach (var child in current.GetChildren())
            {
                AddTraces(child, trace);
            }
            return trace;
        }

        /// <summary>
        /// Copies each of the three trace kinds into its matching target collection. A null
        /// collection yields null items, which AddEntries ignores.
        /// </summary>
        private static void AddTraces(IDiagnostics diagnostics, TraceObject trace)
        {
            var errorCollection = diagnostics.GetErrorTraces();
            var errors = errorCollection?.Items;
            var errorTarget = trace.Errors;
            AddEntries(errors, errorTarget);
            var warningCollection = diagnostics.GetWarningTraces();
            var warnings = warningCollection?.Items;
            var warningTarget = trace.Warnings;
            AddEntries(warnings, warningTarget);
            var debugCollection = diagnostics.GetMessageTraces();
            var debugs = debugCollection?.Items;
            var debugTarget = trace.Debugs;
            AddEntries(debugs, debugTarget);
        }

        /// <summary>
        /// Gathers only error traces, the parent's first and then each direct child's. The result
        /// is an empty list when nothing has errors.
        /// </summary>
        public static List<TraceItem> CollectEntries(IDiagnostics diagnostics)
        {
            var entries = new List<TraceItem>();
            var current = diagnostics;
            AddErrors(current, entries);
            var children = current.GetChildren();
            if (children != null)
            {
                foreach (var child in current.GetChildren())
                {
                    AddErrors(child, entries);
                }
            }

            return entries;
        }

        private static void AddErrors(IDiagnostics diagnostics, List<TraceItem> entries)
        {
            var errors = diagnostics.GetErrorTraces()?.Items;
            if (errors == null || errors.Count <= 0)
            {
                return;
            }
            entries.AddRange(errors);
        }

        /// <summary>
        /// Creates diagnostics that have no service scope; the logger uses the default category for
        /// T.
        /// </summary>
        public static TypedDiagnostics<T> CreateDiagnostics<T>(T owner, ILoggerFactory factory)
        {
            return CreateDiagnostics(owner, services: null, factory);
        }

        public static TypedDiagnostics<T> CreateDiagnostics<T>(T owner, IServiceScopeContext services, ILoggerFactory factory)
        {
            var logger = CreateLogger<T>(factory);
            return new TypedDiagnostics<T>(owner, null, null, 0, null, services, factory, logger);
        }

        /// <summary>
        /// The named variant also passes no service scope. Its logger category ends with "_" and
        /// the name, so "Cache" adds "_Cache".
        /// </summary>
        public static TypedDiagnostics<T> CreateDiagnostics<T>(T owner, string name, ILoggerFactory factory)
        {
            var logger = CreateLogger<T>(factory, name);
            return new TypedDiagnostics<T>(owner, name, null, 0, null, null, factory, logger);
        }

        internal static ILogger CreateLogger(Type type, ILoggerFactory factory)
        {
            return LoggerHelper.CreateLogger(type, factory);
        }

        internal static ILogger<T> CreateLogger<T>(ILoggerFactory factory)
        {
            return LoggerHelper.CreateLogger<T>(factory);
        }

        internal static ILogger<T> CreateLogger<T>(ILoggerFactory factory, string name)
        {
            var categoryName = $"{LoggerHelper.GetCategoryName<T>()}_{name}";
            return LoggerHelper.CreateLogger<T>(factory, categoryName);
        }

        /// <summary>
        /// Appends a GUID in "N" format, 32 hex digits without hyphens, so a type named Worker
        /// gives "Worker." followed by those digits.
        /// </summary>
        public static string CreateUniqueName(Type type)
        {
            return $"{type.Name}.{Guid.NewGuid():N}";
        }

        /// <summary>
        /// Copies entries into the target in index order. A null list adds nothing.
        /// </summary>
        internal static void AddEntries(IList<TraceItem> entries, TraceCollection target)
        {
            if (entries == null) return;
            for (var index = 0; index < entries.Count; ++index)
            {
                target.Add(entries[index]);
            }
        }
    }
}
