/*
 * Steps the database's worker repeatedly until a step reports no more work, each step passed
 * through TaskTimeout with a one-minute limit. The database and worker are looked up again on
 * every pass, so either becoming null ends the loop quietly. CanRun checks the same two
 * conditions, and Run uses it before blocking on RunAsync.
 */
using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.App.Data
{
    internal class DatabaseWorkRunner : IDatabaseWorkRunner
    {
        private readonly IDbContextProvider<AppDbContext> _dbContextProvider;

        public DatabaseWorkRunner(IDbContextProvider<AppDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        public bool CanRun()
        {
            var database = _dbContextProvider.GetDbContext().Database;
            if (database == null)
                return false;
            return database.GetWorker() != null;
        }

        public async Task RunAsync()
        {
            while (true)
            {
                var database = _dbContextProvider.GetDbContext().Database;
                if (database == null)
                    return;

                var worker = database.GetWorker();
                if (worker == null)
                    return;

                // Keep stepping while the worker reports that there is more to do
                if (!await TaskTimeout.WithTimeout(worker.RunOnceAsync(), TimeSpan.FromMinutes(1)))
                    return;
            }
        }

        public void Run()
        {
            if (!CanRun())
                return;
            // Blocks the calling thread until the loop in RunAsync ends.
            RunAsync().GetAwaiter().GetResult();
        }
    }
}
