/*
 * Maps Subscription to the tz_Subscription table. It loads eagerly and uses the UTC type for both
 * dates, with every property mapped as a plain column.
 */
using System;
using FluentNHibernate.Mapping;
namespace API.Query.DataModels
{
    /// <summary>
    /// Subscription对象关系映射
    /// </summary>
    public class ORMapPingOfSubscription: ClassMap<Subscription>
    {
        public ORMapPingOfSubscription()
        {
            Table("tz_Subscription");

            Not.LazyLoad();

            #region Id
            Id(m => m.Id).Column("Id");
            #endregion

            #region basic properties
            Map(m => m.CloudSubscriptionId).Column("CloudSubscriptionId");
            Map(m => m.SubscriptionType).Column("SubscriptionType");
            Map(m => m.StartDateUtc).Column("StartDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            Map(m => m.EndDateUtc).Column("EndDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            // UserId is a plain string column, not a reference to a user entity.
            Map(m => m.UserId).Column("UserId");
            #endregion
        }
    }
}
