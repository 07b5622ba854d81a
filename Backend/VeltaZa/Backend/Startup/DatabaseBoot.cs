/*
 * Starts the database server process and waits until an NHibernate session factory can connect to
 * it, looping to start a fresh process when a connection fails after the server reported a
 * recovery. It builds the start info, runs the process, and races a first connection attempt
 * against process exit for up to 180 seconds. If that attempt did not connect, a second connection
 * is started, and the startup result read from the process output decides whether to stop and
 * throw, or stop and restart. On success a stateless session is opened and closed before the
 * process and factory are returned.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.Startup.Database;
using Priravio.Core.Game;

namespace VeltaZa.Backend.Startup;

internal partial class DatabaseBoot
{
    internal async Task<(ProcessRunner, ISessionFactory)> StartServerProcessAsync(string connectionString)
    {
        // Each pass starts a new process; only the two recovery branches continue the loop, and
        // every other path returns or throws.
        while (true)
        {
            ProcessStartInfo pro = new ProcessStartInfo
            {
                WorkingDirectory = _database.DatabaseBaseDir,
                FileName = _database.DatabaseControlQual,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true
            };
            SetLibraryPath(pro, _database, _logger);

            var process = new ProcessRunner(pro, true, true);
            var arguments = GetServerArguments(_database);
            SequenceExtensions.eval_a(process.StartInfo.ArgumentList, arguments);
            DatabaseProcessUser.Apply(process.StartInfo);

            _logger.LogInformation("DatabaseStartup Start database process ...\\r\\n{FileName} {Arguments}", process.StartInfo.FileName, process.StartInfo.Arguments);

            var outputReader = new PostgreSqlOutputLogger(process, _logger);

            // The startup result comes from the process output and is only read when the first
            // connection attempt did not succeed.
            var startResultSource = PostgreSqlOutputLogger.WaitForStartup(process);
            var processExit = process.RunAsync();

            // This token cancels firstConnect once the race is decided or a second connection is
            // taken over.
            var connectCancellation = new CancellationTokenSource();
            var firstConnect = WaitForSessionFactoryAsync(connectionString, connectCancellation);

            var firstFinished = Task.WhenAny(firstConnect, processExit);
            // When the 180-second bound is reported, the race is still awaited, so startup keeps
            // waiting until either the connection or the process finishes.
            if (await gh_eval_wr.HasTimedOutAsync(firstFinished, TimeSpan.FromSeconds(180L)))
            {
                _logger.LogWarning("DatabaseStartup Wait database process ready timeout..");
                await firstFinished;
            }
            else
            {
                connectCancellation.Cancel();
            }

            if (processExit.IsFaulted)
            {
                // The unwrapped inner exception is used when present, rather than the aggregate
                // exception.
                var error = processExit.Exception;
                throw CreateStartupError("DatabaseStartup  Start database process  failed ", error?.InnerException ?? error, process, processExit);
            }

            Task<ISessionFactory> connect;
            StartupResult startResult;
            // A successful first connection means the output result is not needed, so startup
            // counts as neither shut down nor recovered.
            if (IsConnected(firstConnect))
            {
                connect = firstConnect;
                startResult = new StartupResult(false, false);
            }
            else
            {
                connect = DatabaseSessionFactoryBuilder.ConnectAsync(_database, connectionString);
                // Without a reported result, the new connection gets 10 seconds and must complete
                // successfully; otherwise the error includes that connection's exception.
                if (startResultSource.Task.IsCompleted)
                {
                    startResult = await startResultSource.Task;
                }
                else
                {
                    connectCancellation.Cancel();
                    if (await gh_eval_wr.HasTimedOutAsync(connect, TimeSpan.FromSeconds(10L)) || !connect.IsCompletedSuccessfully)
                    {
                        throw CreateStartupError("DatabaseStartup  Start database process  failed ", connect.Exception, process, processExit);
                    }
                    _logger.LogWarning("DatabaseStartup  Start database process  failed , but connection ok");
                    startResult = new StartupResult(false, false);
                }
            }

            // After a ShutDown result, the process is stopped and an error thrown only if the
            // connection is still pending after 10 seconds; otherwise the normal path below
            // continues.
            if (startResult.ShutDown)
            {
                _logger.LogError("DatabaseStartup  Start database process  failed ");
                if (await gh_eval_wr.HasTimedOutAsync(connect, TimeSpan.FromSeconds(10L)))
                {
                    await StopProcessAsync(_database, process, "Timeout");
                    throw CreateStartupError("DatabaseStartup  Start database process  failed ", null, process, processExit);
                }
            }

            // A connection that outlasts ConnectFailureLogDelay after a recovery restarts the loop
            // with a new process instead of failing.
            if (await gh_eval_wr.HasTimedOutAsync(connect, ConnectFailureLogDelay))
            {
                if (startResult.Recovered)
                {
                    _logger.LogError("DatabaseStartup Connect database fail after a recovery --> auto shutdown & restart");
                    await StopProcessAsync(_database, process, "Timeout.HasRecovery");
                    continue;
                }
                await StopProcessAsync(_database, process, "Timeout");
                throw CreateStartupError("Timeout", null, process, processExit);
            }

            try
            {
                try
                {
                    ISessionFactory sessionFactory = await connect;
                    // Opening and disposing a stateless session confirms the factory can actually
                    // open a session before it is handed back.
                    using (IStatelessSession session = sessionFactory.OpenStatelessSession())
                    {
                        return (process, sessionFactory);
                    }
                }
                catch (Exception ex)
                {
                    // A missing database gets its own exception type, thrown after the process has
                    // been stopped.
                    if (IsDatabaseMissing(ex))
                    {
                        await StopProcessAsync(_database, process, "SchemaNotExists");
                        _logger.LogError(ex, "DatabaseStartup  Start database process  failed ,Database schema not exists --> auto shutdown & delete");
                        throw new DatabaseSchemaNotExistException(ex.Message, ex);
                    }
                    if (startResult.Recovered)
                    {
                        _logger.LogError(ex, "Connect database fail after a recovery --> auto shutdown & restart");
                        await StopProcessAsync(_database, process, "Timeout.HasRecovery");
                        continue;
                    }
                    if (SocketErrorHelper.IsAccessDenied(ex))
                    {
                        Debugger.Break();
                        await StopProcessAsync(_database, process, "SocketErrorAccessDenied");
                        throw CreateStartupError(null, ex, process, processExit);
                    }
                    // Any other failure stops the process with the exception message as the reason
                    // and rethrows it as a startup error.
                    await StopProcessAsync(_database, process, "UnknownError " + ex.Message);
                    throw CreateStartupError(null, ex, process, processExit);
                }
            }
            finally
            {
                // The output logger belongs to this pass only; it is disposed on return, throw or
                // continue out of the try block.
                outputReader.Dispose();
            }
        }
    }
}
