using FluentNHibernate.Mapping;

namespace VeltaZa.FileSystem
{
    internal class gh_eval_ov : ClassMap<gh_eval_ou>
    {
        public gh_eval_ov()
        {
            Table("tz_PerformanceSetting");
            this.Not.LazyLoad();
            this.Id(m => m.Id);
            Map(m => m.OnBattery).Column("OnBattery");
            Map(m => m.OnPower).Column("OnPower");
        }
    }
}
