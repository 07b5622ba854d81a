namespace Priravio.Data.NHibernate.Visitors
{
    /// <summary>
    /// The kinds of entity operation <see cref="SessionOperationTracker"/> records to detect conflicting operations on one entity.
    /// </summary>
    internal enum EntityOperationKind
    {
        /// <summary>Store (persist) the entity.</summary>
        eval_b,

        /// <summary>Merge or update the entity.</summary>
        c,

        /// <summary>Save or update the entity.</summary>
        eval_d,

        /// <summary>Delete the entity.</summary>
        eval_e,
    }
}
