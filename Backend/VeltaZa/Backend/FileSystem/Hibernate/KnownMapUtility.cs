/*
 * Holds the inheritance-mapping switch and the mapping of the shared Entity columns that root
 * class maps use.
 */
using FluentNHibernate.Mapping;

namespace VeltaZa.Backend.FileSystem.Hibernate;

internal class KnownMapUtility
{
    public const bool UseUnionSubclassForInheritanceMapping = false;

    public static void Map<T>( ClassMap<T> classMap ) where T : Entity
    {
        classMap.Id( m => m.Id );
        // RowVersion is the NHibernate version column that drives optimistic locking. Version and
        // LatestVersion below are ordinary columns.
        classMap.Version( x => x.RowVersion ).Not.Nullable().Default( 0 );
        classMap.OptimisticLock.Version();
        classMap.Map( m => m.Version );
        classMap.Map( m => m.LatestVersion );
        classMap.Map( m => m.CreatedAtUtc ).CustomType<NHibernate.Type.UtcDateTimeType>();
        classMap.Map( m => m.SetupAtUtc ).CustomType<NHibernate.Type.UtcDateTimeType>();
    }
}
