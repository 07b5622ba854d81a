using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio.Data.NHibernate.Visitors
{
    internal partial class SessionOperationTracker
    {
        /// <summary>
        /// Removes an entity from the session and from the tracked operations.
        /// </summary>
        /// <param name="entity">The object.</param>
        public void Evict(object entity)
        {
            operations.Remove(entity);
            evaluator.Evict(entity);
        }

        /// <summary>
        /// Removes an entity from the session and from the tracked operations asynchronously.
        /// </summary>
        /// <param name="entity">The object.</param>
        /// <returns>An awaitable <see cref="Task"/>.</returns>
        public Task EvictAsync(object entity)
        {
            operations.Remove(entity);
            return evaluator.EvictAsync(entity, default(CancellationToken));
        }

        /// <summary>
        /// Clears the session and all tracked operations.
        /// </summary>
        public void Clear()
        {
            queryCount = 0;
            operations.Clear();
            evaluator.Clear();
        }

        /// <summary>
        /// Clears the session and all tracked operations asynchronously.
        /// </summary>
        /// <returns>An awaitable <see cref="Task"/>.</returns>
        public Task ClearAsync()
        {
            queryCount = 0;
            operations.Clear();
            evaluator.Clear();
            return Task.CompletedTask;
        }
    }
}
