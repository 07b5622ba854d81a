/*
 * Subscription is the data model that ORMapPingOfSubscription persists, and it derives from
 * ServerConnection. It has a parameterless constructor for NHibernate to fill from a row, and a
 * full constructor for building one in code.
 */
using System;
using System.Net.Http;
using Priravio.Globalization;
using VeltaZa.Kernel;
namespace API.Query.DataModels
{
    /// <summary>
    /// 订阅数据模型
    /// </summary>
    public class Subscription : ServerConnection
    {
        /// <summary>
        /// NHibernate needs this parameterless constructor to create instances before it sets the
        /// mapped properties.
        /// </summary>
        public Subscription()
        {
        }

        /// <summary>
        /// Each argument is copied as given with no checks, so null ids or default dates are stored
        /// unchanged.
        /// </summary>
        public Subscription(string id, string cloudSubscriptionId, string subscriptionType, DateTime startDateUtc, DateTime endDateUtc, string userId)
        {
            Id = id;
            CloudSubscriptionId = cloudSubscriptionId;
            SubscriptionType = subscriptionType;
            StartDateUtc = startDateUtc;
            EndDateUtc = endDateUtc;
            UserId = userId;
        }

        /// <summary>
        /// 订阅标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 云订阅标识
        /// </summary>
        public string CloudSubscriptionId { get; set; }

        /// <summary>
        /// 订阅类型
        /// </summary>
        public string SubscriptionType { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDateUtc { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDateUtc { get; set; }

        /// <summary>
        /// 用户唯一标识
        /// </summary>
        public string UserId { get; set; }
    }
}
