namespace Priravio.Data.NHibernate.Visitors
{
    internal partial class SessionOperationTracker
    {
        /// <summary>
        /// Prepares a merge operation for an entity by alias.
        /// </summary>
        /// <param name="alias">The reference alias.</param>
        /// <param name="entity">The object instance.</param>
        /// <returns>The resulting entity.</returns>
        public object Merge(string alias, object entity)
        {
            ValidateOperation(entity, EntityOperationKind.c);
            return evaluator.Save(alias, entity);
        }

        /// <summary>
        /// Applies an update operation to the session by alias.
        /// </summary>
        /// <param name="alias">The references alias.</param>
        /// <param name="entity">The object instance.</param>
        /// <param name="value">The reference value.</param>
        public void Update(string alias, object entity, object value)
        {
            ValidateOperation(entity, EntityOperationKind.c);
            evaluator.Save(alias, entity, value);
        }

        /// <summary>
        /// Applies a store operation on the session.
        /// </summary>
        /// <param name="entity">The object instance</param>
        public void Store(object entity)
        {
            ValidateOperation(entity, EntityOperationKind.eval_b);
            evaluator.Persist(entity);
        }

        /// <summary>
        /// Applies a store operation on the session.
        /// </summary>
        /// <param name="alias">The reference alias.</param>
        /// <param name="entity">The object instance</param>
        public void Store(string alias, object entity)
        {
            ValidateOperation(entity, EntityOperationKind.eval_b);
            evaluator.Persist(alias, entity);
        }

        /// <summary>
        /// Applies a save or update operation on the session.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        public void SaveOrUpdate(object entity)
        {
            ValidateOperation(entity, EntityOperationKind.eval_d);
            evaluator.Update(entity);
        }

        /// <summary>
        /// Applies a save or update operation on the session.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="value">The operation value.</param>
        public void SaveOrUpdate(object entity, object value)
        {
            ValidateOperation(entity, EntityOperationKind.eval_d);
            evaluator.Update(entity, value);
        }

        /// <summary>
        /// Applies a delete operation on the session.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        public void Delete(object entity)
        {
            ValidateOperation(entity, EntityOperationKind.eval_e);
            evaluator.Delete(entity);
        }

        /// <summary>
        /// Returns whether an entity is not transient.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <returns>True if the entity is persistent, otherwise false.</returns>
        public bool IsPersistent(object entity) => 
            evaluator.Contains(entity);
    }
}
