/*
 * Maps PerformanceModeSetting to the tz_PerformanceSetting table with FluentNHibernate, keyed by
 * Id, with one column per mode.
 */
using FluentNHibernate.Mapping;

namespace VeltaZa.FileSystem
{
    internal class PerformanceModeSettingMap : ClassMap<PerformanceModeSetting>
    {
        public PerformanceModeSettingMap()
        {
            Table("tz_PerformanceSetting");
            // Rows load as real objects, not lazy proxies.
            this.Not.LazyLoad();
            this.Id(m => m.Id);
            Map(m => m.OnBattery).Column("OnBattery");
            Map(m => m.OnPower).Column("OnPower");
        }
    }
}
