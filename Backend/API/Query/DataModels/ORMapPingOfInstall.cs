/*
 * Maps Install to the tz_ClientInstance table with FluentNHibernate. The three dates use the UTC
 * date type, and the current subscription is a foreign key column. The User object has no table of
 * its own: its fields, and those of its nested Ticket, are stored as User_-prefixed columns in the
 * same install row.
 */
using System;
using FluentNHibernate.Mapping;
namespace API.Query.DataModels
{
    /// <summary>
    /// Install表对象关系映射
    /// </summary>
    public class ORMapPingOfInstall : ClassMap<Install>
    {
        public ORMapPingOfInstall()
        {
            Table("tz_ClientInstance");

            // Install rows are loaded right away instead of through a lazy proxy.
            Not.LazyLoad();

            #region Id
            Id(m => m.Id).Column("Id");
            #endregion

            #region basic properties
            // UtcDateTimeType makes values read back carry DateTimeKind.Utc.
            Map(m => m.InstallDateUtc).Column("InstallDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            Map(m => m.StartDateUtc).Column("StartDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            Map(m => m.EndDateUtc).Column("EndDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            #endregion

            #region references
            // This is a many-to-one link to a tz_Subscription row through CurrentSubscriptionId.
            References(m => m.CurrentSubscription).Column("CurrentSubscriptionId");
            #endregion

            #region components
            // The user is a component, so when all of its columns are null, NHibernate loads User
            // as null. This matches SetToFree clearing it.
            Component(x => x.User, u =>
            {
                u.Map(m => m.UserId).Column("User_UserId");
                u.Map(m => m.Username).Column("User_Username");
                u.Map(m => m.Email).Column("User_Email");

                #region ticket
                u.Component(m => m.Ticket, t =>
                {
                    // Tokens get a length of 4000 so long token strings fit in the column.
                    t.Map(m => m.AccessToken).Column("User_Ticket_AccessToken").Length(4000);
                    t.Map(m => m.RefreshToken).Column("User_Ticket_RefreshToken").Length(4000);
                    t.Map(m => m.Duration).Column("User_Ticket_Duration");
                    t.Map(m => m.ExpireAt).Column("User_Ticket_ExpireAt").CustomType<NHibernate.Type.UtcDateTimeType>();
                });
                #endregion
            });
            #endregion
        }
    }
}
