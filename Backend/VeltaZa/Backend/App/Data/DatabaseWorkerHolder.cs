/*
 * Wraps an optional DatabaseWorker that is fixed at construction; Worker returns it, or null when
 * none was given.
 */
namespace VeltaZa.Backend.App.Data
{
    internal class DatabaseWorkerHolder
    {
        private readonly DatabaseWorker _worker;

        public DatabaseWorkerHolder(DatabaseWorker worker = null)
        {
            _worker = worker;
        }

        public DatabaseWorker Worker
        {
            get { return _worker; }
        }
    }
}
