/*
 * Runs startup checks and gathers any problems they find as results. Prepare opens a session and
 * first compares the migration versions stored in the database with those the migration provider
 * expects. It then tests, only when the running process is the host, whether its executables next
 * to it load as managed assemblies. Results keep that order, and null is returned instead of an
 * empty list when nothing was found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DrasaTec.Backend.App.Data.Entities;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio;
using Priravio.Event;
using Priravio.IO.Configuration;
using Priravio.Startup;
using Priravio.Startup.Init;
using Priravio.Utility;

namespace DrasaTec.Backend.Application.Startup
{
    public class DefaultStartup : IStartup
    {
        public string GetName()
        {
            return nameof(DefaultStartup);
        }

        public async ValueTask<IEnumerable<StartupWrapResult>> Prepare(StartupWrapContext context)
        {
            var list = new List<StartupWrapResult>();
            var session = context.SessionFactory.OpenSession();

            await CheckDbMigrationsAsync(context, session, list);

            foreach (var result in CheckSelfExecutableMulti())
            {
                list.Add(result);
            }

            return list.Count == 0 ? null : list;
        }

        IEnumerable<StartupWrapResult> CheckSelfExecutableMulti()
        {
            var process = Process.GetCurrentProcess();

            // Any process whose name does not start with the host name gets no executable results
            // at all.
            if (!process.ProcessName.StartsWith("DrasaTec.Backend.Application.Host"))
            {
                yield break;
            }

            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var selfs = new[]
            {
                Path.Combine(baseDirectory, PathUtility.GetExecutableFileName("DrasaTec.Backend.Application.Host")),
                Path.Combine(baseDirectory, PathUtility.GetExecutableFileName("DrasaTec.Backend.Application.Host.Elevate"))
            };

            foreach (var item in selfs)
            {
                var result = CheckExecutablesManifestConflict(item);
                if (result != null)
                {
                    yield return result;
                }
            }

            // MainModule can be null, which ends the check after the two fixed files; a main
            // module that is one of those files is not checked a second time.
            var main = process.MainModule?.FileName;

            if (main == null || selfs.Contains(main))
            {
                yield break;
            }

            var mainResult = CheckExecutablesManifestConflict(main);
            if (mainResult != null)
            {
                yield return mainResult;
            }
        }

        /// <summary>
        /// A file that Assembly.LoadFile accepts is reported as an error. A
        /// BadImageFormatException, thrown for an image that is not managed, means no conflict and
        /// gives null. Any other exception, such as for a missing file, is not caught here.
        /// </summary>
        static StartupWrapResult CheckExecutablesManifestConflict(string file)
        {
            try
            {
                var assembly = Assembly.LoadFile(file);
                return new StartupWrapResult(LogLevel.Error,
                    $"Incorrect release file, Executable file '{Path.GetFileName(file)}' depends runtime.", null);
            }
            catch (BadImageFormatException)
            {
                // ignore
                return null;
            }
        }

        static async Task CheckDbMigrationsAsync(StartupWrapContext context, ISession session,
            List<StartupWrapResult> list)
        {
            var items = await session.Query<DatabaseMigrationDataEntity>().ToListAsync() ??
                        new List<DatabaseMigrationDataEntity>();
            // ToDictionary throws if two stored rows share an Id.
            var entities = items.ToDictionary(t => t.Id);
            foreach (var item in context.DatabaseMigrationsProvider.Migrations)
            {
                // Migrations with no stored row are skipped, so only recorded ones are compared.
                // For example, a stored version 2 against an expected 3 adds one error.
                if (!entities.TryGetValue(item.Id, out var value))
                {
                    continue;
                }

                if (value.Version != item.GetMigrationVersion())
                {
                    list.Add(
                        StartupWrapResult.Error(
                            $"Database migration '{value.Id}' version not match, actual: {value.Version}, expected: {item.GetMigrationVersion()}"));
                }
            }
        }
    }
}
