using System;
using System.Collections.Generic;
using System.Linq;

namespace Priravio.Data.NHibernate.Visitors
{
    /// <summary>
    /// Tracks the operations applied to entities within a session.
    /// </summary>
    internal partial class SessionOperationTracker
    {
        /// <summary>
        /// The evaluator
        /// </summary>
        protected readonly ISession evaluator;

        private int queryCount;
        private readonly Dictionary<object, OperationEntry> operations = new Dictionary<object, OperationEntry>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionOperationTracker"/> class.
        /// </summary>
        /// <param name="evaluator">The evaluator.</param>
        public SessionOperationTracker(ISession evaluator)
        {
            this.evaluator = evaluator;
        }

        /// <summary>
        /// Gets the evaluator.
        /// </summary>
        public ISession Evaluator => evaluator;

        /// <summary>
        /// Gets the entity operations <see cref="Dictionary{TKey,TValue}"/>.
        /// </summary>
        public Dictionary<object, OperationEntry> Operations => operations;

        /// <summary>
        /// Applies a session entry for detached entity conflict validation.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="operation">The operation type.</param>
        protected virtual void ValidateOperation(object entity, EntityOperationKind operation)
        {
            OperationEntry existing;
            if ((operation == EntityOperationKind.eval_b || operation == EntityOperationKind.c) &&
                operations.TryGetValue(entity, out existing) &&
                !(existing is null) &&
                (existing.Operation == EntityOperationKind.eval_b || existing.Operation == EntityOperationKind.c))
            {
                var id = evaluator.GetSessionImplementation().GetContextEntityIdentifier(entity);
                if (entity == existing.Entity)
                    throw new InvalidOperationException($"[EntityConflict.DuplicateOperation]  {entity.GetType().FullName}#{id} already have an {existing.Operation} operation in session");

                var existingId = evaluator.GetSessionImplementation().GetContextEntityIdentifier(existing.Entity);
                if (!evaluator.Contains(existing.Entity))
                    throw new InvalidOperationException($"[EntityConflict.SessionSyncError] {entity.GetType().FullName}#{id} already have an {existing.Operation} operation with id '{existingId}'");

                throw new InvalidOperationException($"[EntityConflict] {entity.GetType().FullName}#{id} already have an {existing.Operation} operation in session with id '{existingId}'");
            }

            RegisterOperation(entity, operation);
        }

        /// <summary>
        /// Records the operation applied to an entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="operation">The operation type.</param>
        protected void RegisterOperation(object entity, EntityOperationKind operation)
        {
            operations[entity] = new OperationEntry(entity, operation);
        }

        /// <summary>
        /// Prepares a merge operation for an entity.
        /// </summary>
        /// <param name="entity">The detached entity.</param>
        /// <returns>The resulting entity.</returns>
        public object Merge(object entity)
        {
            ValidateOperation(entity, EntityOperationKind.c);
            return evaluator.Save(entity);
        }

        /// <summary>
        /// Applies an update operation to the session.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">The operation value.</param>
        public void Update(object entity, object value)
        {
            ValidateOperation(entity, EntityOperationKind.c);
            evaluator.Save(entity, value);
        }

        /// <summary>
        /// Creates a query over the entities of the given type.
        /// </summary>
        /// <returns>The queryable source.</returns>
        public IQueryable<T> Query<T>()
        {
            queryCount++;
            return evaluator.Query<T>();
        }
    }
}
