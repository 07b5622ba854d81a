/*
 * Maps SettingItemEntity to table tz_SettingItem with eager loading, Id as the key, and the Group
 * component flattened into prefixed columns beside Key, DataType, Value and IsNullable.
 */
using FluentNHibernate.Mapping;
using Priravio.Data.NHibernate;
using System.Diagnostics.CodeAnalysis;

namespace Priravio.Module.Settings.NHibernate
{
	[ExcludeFromCodeCoverage]
	internal class SettingItemEntityMapping : ClassMap<SettingItemEntity>
	{
		public SettingItemEntityMapping()
        {
            Table("tz_SettingItem");
            Not.LazyLoad();
            Id(m => m.Id);
            Map(m => m.Key);
            // With the Group_ prefix, the component's parts become columns Group_Module and
            // Group_Feature, which the repository's group filter queries.
            Component(m => m.Group, m =>
                {
                    m.ColumnPrefix("Group_");
                    m.Map(x => x.Module, "Module");
                    m.Map(x => x.Feature, "Feature");
                });
            Map(m => m.DataType);
            Map(m => m.Value);
            Map(m => m.IsNullable);
        }
	}
}
