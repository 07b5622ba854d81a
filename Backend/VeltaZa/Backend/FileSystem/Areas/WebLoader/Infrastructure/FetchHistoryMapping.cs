/*
 * Maps FetchHistoryEntity for NHibernate with lazy loading turned off.
 */
using FluentNHibernate.Mapping;

namespace VeltaZa.Backend.FileSystem.Areas.WebLoader.Infrastructure;

internal class FetchHistoryMapping : ClassMap<FetchHistoryEntity>
{
    public FetchHistoryMapping()
    {
        Not.LazyLoad();
    }
}
