/*
 * Helpers for bringing up a local PostgreSQL database: a retry loop that waits until the database
 * accepts sessions, copying of configuration templates with placeholder substitution, and setup of
 * the library search path for a child process. ae holds the cancellation source, owning boot
 * object and config file path that the loop needs. The loop's log throttling uses the delay set in
 * the static constructor.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using VeltaZa;
using VeltaZa.Backend.Startup.Database;

namespace VeltaZa.Backend.Startup;

internal partial class DatabaseBoot
{
    private sealed class ae
    {
        public CancellationTokenSource Cancellation;

        public DatabaseBoot Boot;

        public string ConfigFile;

        /// <summary>
        /// Retries once per second until a stateless session opens, then returns the connected
        /// factory, which the caller owns.
        /// </summary>
        internal ISessionFactory ConnectUntilReady()
        {
            int num = 0;
            DateTime now = DateTime.Now;
            Thread.Sleep(1000);
            while (true)
            {
                // Cancellation is checked only between attempts, so a pending sleep still runs to
                // its end.
                if (Cancellation.Token.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }
                Cancellation.Token.ThrowIfCancellationRequested();
                try
                {
                    ISessionFactory iSessionFactory = DatabaseSessionFactoryBuilder.Connect(Boot._database, ConfigFile);
                    // Opening and disposing a session proves the connection works; building the
                    // factory alone is not treated as enough.
                    using (iSessionFactory.OpenStatelessSession())
                    {
                        return iSessionFactory;
                    }
                }
                catch (Exception ex)
                {
                    // A missing database is rethrown at once, since retrying cannot create it.
                    if (DatabaseBoot.IsDatabaseMissing(ex))
                    {
                        throw;
                    }
                    // Failures are logged only after 31 attempts or once 30 seconds have passed
                    // since the loop began; because the start time is captured once, every later
                    // failure is logged.
                    if (num > 30 || now.Add(DatabaseBoot.ConnectFailureLogDelay) < DateTime.Now)
                    {
                        // SQLSTATE 57P03 with this message means the server is still starting, so
                        // the log says so instead of a plain connect failure.
                        if (ex is NpgsqlException ex2 && ex2.SqlState == "57P03" && ex2.Message.Contains("the database system is starting up"))
                        {
                            Boot._logger.LogInformation("DatabaseStartup [DatabaseDetectReady] not ready --> is starting up (tryCount: {TryIndex})", new object[] { num });
                        }
                        else
                        {
                            Boot._logger.LogInformation("DatabaseStartup [DatabaseDetectReady] not ready --> connect fail (tryCount: {TryIndex}): {ExceptionMessage}", new object[]
                            {
                                num,
                                ex.Message
                            });
                        }
                    }
                }
                Thread.Sleep(1000);
                num++;
            }
        }
    }

    /// <summary>
    /// Existing target files are skipped unless overwrite is set. Each "@(Key)" token is replaced
    /// with the value's text, e.g. "@(port)" with 5432 gives "5432". A null value removes the
    /// token.
    /// </summary>
    private static void CopyConfigTemplates(IEnumerable<string> fileNames, Dictionary<string, object> variables, string sourceDirectory, string targetDirectory, bool overwrite)
    {
        foreach (string file in fileNames)
        {
            string path = Path.Combine(sourceDirectory, file);
            string text = Path.Combine(targetDirectory, file);
            if (File.Exists(text))
            {
                if (!overwrite)
                {
                    continue;
                }
                File.Delete(text);
            }
            StringBuilder stringBuilder = new StringBuilder(File.ReadAllText(path));
            foreach (KeyValuePair<string, object> current2 in variables)
            {
                stringBuilder.Replace("@(" + current2.Key + ")", current2.Value?.ToString());
            }
            File.WriteAllText(text, stringBuilder.ToString());
        }
    }

    static DatabaseBoot()
    {
        ConnectFailureLogDelay = TimeSpan.FromSeconds(30.0);
    }

    /// <summary>
    /// Prepends the database's lib directory, e.g. an existing "/usr/lib" becomes
    /// "&lt;base&gt;/lib:/usr/lib", and logs a warning when a value was already present.
    /// </summary>
    private static void SetLibraryPath(ProcessStartInfo startInfo, DatabaseInfo context, ILogger logger)
    {
        string text = Path.Combine(context.DatabaseBaseDir, "lib");
        if (startInfo.EnvironmentVariables.ContainsKey("LD_LIBRARY_PATH"))
        {
            string obj = startInfo.EnvironmentVariables["LD_LIBRARY_PATH"];
            startInfo.EnvironmentVariables["LD_LIBRARY_PATH"] = text + ":" + obj;
            logger.LogWarning("EnvironmentVariables {name} already exists {dir}", "LD_LIBRARY_PATH", startInfo.EnvironmentVariables["LD_LIBRARY_PATH"]);
            return;
        }
        try
        {
            startInfo.EnvironmentVariables.Add("LD_LIBRARY_PATH", text);
        }
        catch (Exception)
        {
            // A failed add is logged and rethrown, so the process is not started without the path.
            logger.LogError("Error set EnvironmentVariables {name} {dir}", "LD_LIBRARY_PATH", text);
            throw;
        }
    }
}
